using UnityEngine;

namespace Battle
{
	/// <summary>
	/// Removes its object destroyTime seconds after it starts (effects, projectiles).
	/// </summary>
	public class AutoDestroy : MonoBehaviour
	{
		public float destroyTime = 2f;
		public bool destroyImmediately;
		private float startTime;

		void Start()
		{
			startTime = Time.time;
		}

		void Update()
		{
			if (Time.time - startTime >= destroyTime)
			{
				if (destroyImmediately)
					DestroyImmediate(gameObject);
				else
					Destroy(gameObject);
			}
		}
	}
}
