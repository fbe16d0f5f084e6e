// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled
// (a MonoBehaviour gets OnEnable/OnDisable when that changes its state).
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledRaw = true;

		public bool enabled
		{
			get { return enabledRaw; }
			set
			{
				if (enabledRaw == value) return;
				enabledRaw = value;
				if (this is MonoBehaviour mb) Host.SyncOne(mb);
			}
		}
	}
}
