using System.IO;
using Sdk;

/// <summary>
/// Debug log of value changes, and the names of the acts from /Data/syslog.txt: rows "act TAB name"
/// between "http:" and "end" (requests) and between "push:" and "end" (pushes).
/// </summary>
public class SysLog
{
	private static int[][] acts = new int[2][];
	private static string[][] names = new string[2][];
	private static bool isRead = false;

	public static void ReadFileData()
	{
		if (isRead)
			return;
		isRead = true;
		string str = Tools.readTextFile("/Data/syslog.txt");
		string[] heads = { "http:", "push:" };
		for (int t = 0; t < 2; t++)
		{
			string[][] lines = Tools.getStrLineArrEx2(str, heads[t], "end", null, "\t");
			for (int i = 0; lines != null && i < lines.Length; i++)
			{
				acts[t] = Tools.addToIntArr(acts[t], Tools.str2int(lines[i][0]));
				names[t] = Tools.addToStrArr(names[t], lines[i].Length > 1 ? lines[i][1] : string.Empty);
			}
		}
	}

	/// <summary>
	/// Name of an act, type 1 a request, 2 a push; the number itself when it has no name.
	/// </summary>
	public static string GetActName(int act, int type)
	{
		int t = type == 2 ? 1 : 0;
		int index = acts[t] == null ? -1 : Tools.getIndexByInt(acts[t], act);
		return index < 0 ? act.ToString() : names[t][index];
	}

	public static void AddSysLog(string title, int act, int actType, string content, bool isPrint = false)
	{
		if (Print.isPrint || isPrint)
		{
			Print.printString("SysLog " + title + " act=" + GetActName(act, 1) + ",actType=" + actType + " " + content);
		}
	}

	/// <summary>
	/// Appends content to folder/fileName.
	/// </summary>
	public static void AddContentToFile(string folder, string fileName, string content)
	{
		Directory.CreateDirectory(folder);
		File.AppendAllText(Path.Combine(folder, fileName), content);
	}
}
