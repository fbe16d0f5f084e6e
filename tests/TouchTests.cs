using System.Collections.Generic;
using Sdk;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("engine")]
	public class TouchTests
	{
		class Screen : TouchListener
		{
			public readonly List<GameObject> clicks = new List<GameObject>();
			/// <summary>
			/// OnMyClick's return value: true keeps the click from going on to older listeners.
			/// </summary>
			public bool takes;
			public bool OnMyClick(GameObject obj) { clicks.Add(obj); return takes; }
			public bool OnMyPress(GameObject obj) { return false; }
		}

		[Fact]
		public void AClickGoesToTheNewestScreenThatTakesItOnly()
		{
			InProcess.Engine();
			TouchCenter.UnRegisterAllListener();
			var under = new Screen { takes = true };
			var top = new Screen { takes = true };
			TouchCenter.registerListener(under);
			TouchCenter.registerListener(top);
			var button = new GameObject("Btn-OK");
			button.AddComponent<Click>();

			Host.Send(button, "OnClick", null);
			Assert.Equal(new[] { button }, top.clicks);
			Assert.Empty(under.clicks);

			// Once the top listener is removed, the next click reaches the one below it.
			TouchCenter.unRegisterListener(top);
			Host.Send(button, "OnClick", null);
			Assert.Single(top.clicks);
			Assert.Equal(new[] { button }, under.clicks);
		}

		[Fact]
		public void AClickNotTakenGoesOnToTheScreenBelow()
		{
			InProcess.Engine();
			TouchCenter.UnRegisterAllListener();
			var under = new Screen { takes = true };
			var top = new Screen { takes = false };
			TouchCenter.registerListener(under);
			TouchCenter.registerListener(top);
			var button = new GameObject("Btn-Close");
			button.AddComponent<Click>();

			Host.Send(button, "OnClick", null);

			Assert.Single(top.clicks);
			Assert.Single(under.clicks);
		}
	}
}
