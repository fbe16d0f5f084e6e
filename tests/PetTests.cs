using Xunit;

namespace Tests
{
	/// <summary>The pet screens' jobs, from PetUI (bottom 301) and the pet home.</summary>
	public class PetTests
	{
		const string Pet = Screens.Anchor + "Panel-PetUI/";
		const string Info = Pet + "Panel-DetailAttr/";

		[Fact]
		public void PetDetailInfoUIAddsClearsPointsAndChangesTheNatureOfTwoPets()
		{
			string run = Screens.BottomMenu(301, "wait 1",
				"click " + Info + "Child-ModifyAttrPoint/Button-ModifyAttrPoint",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-0/BtnModify-+0",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-0/BtnModify-+0",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-2/BtnModify-+2",
				"click " + Info + "Panel-AddPointUI/Panel-Down/IBtn-AddOk", "wait 0.3", "print",
				"click " + Info + "Child-ModifyAttrPoint/Button-ClearPoint",
				"click " + Info + "Panel-ClearPoint/Button-ClearPoint-Commit", "wait 0.3", "print", "wait 1",
				"click " + Info + "Panel-AddPointUI/Panel-AddPoint/Panel-1/BtnModify-+1",
				"click " + Info + "Panel-AddPointUI/Panel-Down/IBtn-AddOk", "wait 1",
				"click " + Info + "Child-ModifyAttrPoint/Button-ClearPoint",
				"click " + Info + "Panel-ClearPoint/Button-ClearPoint-Commit", "wait 0.3", "print",
				"click " + Pet + "Panel-PetList/Grid-Pet/Child-Pet-Item0001", "wait 0.5",
				"click " + Info + "Child-SelfAttr/Child-Nature/UnderLine-ModiqfyNature",
				"click " + Info + "Panel-ModifyNature/Button-Modify-Nature", "wait 0.5");
			string[] parts = run.Split("== MGRNames");
			Assert.Contains("Label-Content: 加点成功", parts[0]);
			Assert.Contains("Child-ModifyAttrPoint/Label-PointValue: 7", parts[0]);
			Assert.Contains("Panel-ProValue/Lab-2: 56", parts[0]);
			Assert.Contains("Label-Content: 洗点成功，获得[f5de20]属性点 + 3", parts[1]);
			Assert.Contains("Child-ModifyAttrPoint/Label-PointValue: 10", parts[1]);
			Assert.Contains("Label-Content: [f5de20]背包[-]中未发现[ffffff]洗点符[-]", parts[2]);
			Assert.Contains("Label-Lv: Lv.3 [ff9000]石猴", parts[3]);
			Assert.Contains("Child-Nature/Label-Nature: 勇敢", parts[3]);
		}
	}
}
