using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The walk graph of the loaded map and the path search on it. The graph is a text asset beside
/// the map model ("{map folder}/NavGraph", a maze's "NavGraph_N"), one item a line:
///   node=x,y,z      a walkable point (nodes are numbered from 0 in the order they come)
///   link=a,b        the two nodes are joined by a straight walkable line
/// Positions are multiplied by the scale of the map (setScale).
/// </summary>
public class UTNavGraph
{
	public enum SearchResult
	{
		kSRNoGraph,
		kSRNotFound,
		kSRFound,
	}

	private static List<Vector3> nodes = new List<Vector3>();
	private static List<List<int>> links = new List<List<int>>();
	private static float scale = 1;

	/// <summary>
	/// Loads the graph that lies beside the map model at mapModelName (none: an empty graph).
	/// </summary>
	public static void loadGraph(string mapModelName)
	{
		string path = mapModelName.Substring(0, mapModelName.LastIndexOf('/') + 1) + "NavGraph";
		loadGraph(Sdk.Tools.Load(path, typeof(TextAsset)) as TextAsset);
		setScale(1);
	}

	public static void loadGraph(TextAsset asset)
	{
		nodes.Clear();
		links.Clear();
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return;
		}
		string[] lines = asset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string line in lines)
		{
			string[] v = line.Split(new char[] { '=', ',' }, StringSplitOptions.RemoveEmptyEntries);
			if (v.Length == 4 && v[0] == "node")
			{
				nodes.Add(new Vector3(Sdk.Tools.str2float(v[1]), Sdk.Tools.str2float(v[2]), Sdk.Tools.str2float(v[3])));
				links.Add(new List<int>());
			}
			else if (v.Length == 3 && v[0] == "link")
			{
				int a = Sdk.Tools.str2int(v[1]);
				int b = Sdk.Tools.str2int(v[2]);
				if (a >= 0 && b >= 0 && a < nodes.Count && b < nodes.Count)
				{
					links[a].Add(b);
					links[b].Add(a);
				}
			}
		}
	}

	public static void setScale(float s)
	{
		scale = s;
	}

	/// <summary>
	/// Finds the way from start to end over the graph (A*): from the node nearest to start to the
	/// node nearest to end, then to end itself. The points to walk, after start, are added to
	/// points; none are added when there is no graph or no way (the caller then goes straight).
	/// radius is the walker's radius: a node closer than that to start is already reached.
	/// </summary>
	public static SearchResult Search(Vector3 start, Vector3 end, float radius, List<Vector3> points)
	{
		if (nodes.Count == 0)
		{
			return SearchResult.kSRNoGraph;
		}
		int from = Nearest(start);
		int to = Nearest(end);

		int n = nodes.Count;
		float[] cost = new float[n];
		int[] prev = new int[n];
		bool[] done = new bool[n];
		for (int i = 0; i < n; i++)
		{
			cost[i] = float.MaxValue;
			prev[i] = -1;
		}
		cost[from] = 0;
		List<int> open = new List<int>();
		open.Add(from);
		while (open.Count > 0)
		{
			int best = 0;
			for (int i = 1; i < open.Count; i++)
			{
				if (cost[open[i]] + Vector3.Distance(Node(open[i]), end) < cost[open[best]] + Vector3.Distance(Node(open[best]), end))
				{
					best = i;
				}
			}
			int cur = open[best];
			open.RemoveAt(best);
			if (cur == to)
			{
				break;
			}
			done[cur] = true;
			foreach (int next in links[cur])
			{
				float c = cost[cur] + Vector3.Distance(Node(cur), Node(next));
				if (!done[next] && c < cost[next])
				{
					cost[next] = c;
					prev[next] = cur;
					if (!open.Contains(next))
					{
						open.Add(next);
					}
				}
			}
		}
		if (cost[to] == float.MaxValue)
		{
			return SearchResult.kSRNotFound;
		}
		List<Vector3> way = new List<Vector3>();
		for (int i = to; i >= 0; i = prev[i])
		{
			way.Insert(0, Node(i));
		}
		if (Vector3.Distance(way[0], start) <= radius)
		{
			way.RemoveAt(0);
		}
		way.Add(end);
		points.AddRange(way);
		return SearchResult.kSRFound;
	}

	/// <summary>
	/// A sphere of radius moved from origin along direction up to distance: true when it hits
	/// something on layerMask (hit tells what and where).
	/// </summary>
	public static bool CastSphere(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
	{
		return Physics.SphereCast(origin, radius, direction, out hit, distance, layerMask);
	}

	private static Vector3 Node(int i)
	{
		return nodes[i] * scale;
	}

	private static int Nearest(Vector3 p)
	{
		int best = 0;
		for (int i = 1; i < nodes.Count; i++)
		{
			if ((Node(i) - p).sqrMagnitude < (Node(best) - p).sqrMagnitude)
			{
				best = i;
			}
		}
		return best;
	}
}
