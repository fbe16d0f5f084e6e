using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>001_part: the effect and billboard scripts, run by the engine stand-in's frames.</summary>
	[Collection("engine")]
	public class EffectTests
	{
		static void Run(float seconds)
		{
			// The 0.1f steps add up with float rounding, so t can land just under the bound and a
			// run may take one frame more than seconds / 0.1.
			for (float t = 0; t < seconds; t += 0.1f)
				Host.Frame(0.1f);
		}

		[Fact]
		public void AnEffectIsRemovedAfterItsStayTime()
		{
			InProcess.Engine();
			var effect = new GameObject("Explosion");
			effect.AddComponent<Effect>();

			Run(3.3f);
			Assert.True(effect != null);
			// The object must still exist after 3.3 seconds of frames and be gone 0.4 seconds
			// later, which brackets the effect's stay time.
			Run(0.4f);
			Assert.True(effect == null);
		}

		[Fact]
		public void ABillboardTurnsToFaceTheCamera()
		{
			InProcess.Engine();
			var camera = new GameObject("Camera");
			camera.transform.position = new Vector3(10, 0, 0);
			camera.AddComponent<TargetofBillborad>();
			var name = new GameObject("Name");
			name.AddComponent<Billborad>();

			Run(0.2f);

			// The camera sits at (10, 0, 0), so facing it means a forward of +x.
			Assert.True(Vector3.Distance(name.transform.forward, Vector3.right) < 0.001f);
		}
	}
}
