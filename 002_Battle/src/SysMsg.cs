using Sdk;

/// <summary>
/// The alert texts by number, from /Data/sysmsg.txt: rows "number TAB text" between "sysmsg:" and
/// "end".
/// </summary>
public class SysMsg
{
	private static int[] nums;
	private static string[] values;

	public static void ReadFileData()
	{
		if (nums != null)
			return;
		string str = Tools.readTextFile("/Data/sysmsg.txt");
		string[][] lines = Tools.getStrLineArrEx2(str, "sysmsg:", "end", null, "\t");
		for (int i = 0; lines != null && i < lines.Length; i++)
		{
			nums = Tools.addToIntArr(nums, Tools.str2int(lines[i][0]));
			values = Tools.addToStrArr(values, lines[i].Length > 1 ? lines[i][1] : string.Empty);
		}
	}

	/// <summary>
	/// The text of alert num; empty when there is none.
	/// </summary>
	public static string GetAlertContentByNum(int num)
	{
		ReadFileData();
		int index = nums == null ? -1 : Tools.getIndexByInt(nums, num);
		return index < 0 ? string.Empty : values[index];
	}

	/// <summary>
	/// System notices pushed by the server scroll along the top of the main UI, unless the player
	/// turned them off.
	/// </summary>
	public class SysMsgPushListener : PushListener
	{
		public override bool PushResultDo(ref PushResult pushResult)
		{
			if (pushResult.act != NetAct.ACT_GET_SYS_NOTICE)
				return false;
			if (GameData.isReceiveSysMsg && MainUI.GetInstance() != null && !string.IsNullOrEmpty(pushResult.strData))
			{
				MainUI.GetInstance().scrollInfoText.AddText(pushResult.strData);
			}
			return true;
		}
	}
}
