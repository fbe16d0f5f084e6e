using Sdk;

/// <summary>
/// The model paths of the widgets (pet and equipment pieces) by number and stage, from the rows
/// "number TAB name TAB path1..path5" between "widget:" and "end" in /Data/widget.txt.
/// </summary>
public class Widget
{
	private static int[] nums;
	private static System.Collections.Generic.List<string[]> paths;

	public static void ReadLocalData()
	{
		nums = null;
		paths = new System.Collections.Generic.List<string[]>();
		string[][] lines = Tools.getStrLineArrEx2(Tools.readTextFile("/Data/widget.txt"), "widget:", "end", null, "\t");
		for (int i = 0; lines != null && i < lines.Length; i++)
		{
			nums = Tools.addToIntArr(nums, Tools.str2int(lines[i][0]));
			string[] p = new string[lines[i].Length - 2];
			System.Array.Copy(lines[i], 2, p, 0, p.Length);
			paths.Add(p);
		}
	}

	/// <summary>
	/// Path of widget num at stage; null when unknown.
	/// </summary>
	public static string GetWidgetPath(int num, WidgetStage stage)
	{
		int index = nums == null ? -1 : Tools.getIndexByInt(nums, num);
		if (index < 0 || (int)stage >= paths[index].Length)
			return null;
		return paths[index][(int)stage];
	}
}
