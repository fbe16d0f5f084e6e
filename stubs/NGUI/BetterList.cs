// Stand-in for the NGUI toolkit: the toolkit's list type, read by size and index.
using System.Collections.Generic;

public class BetterList<T>
{
	List<T> mItems = new List<T>();

	public int size { get { return mItems.Count; } }

	public T this[int i] { get { return mItems[i]; } set { mItems[i] = value; } }
}
