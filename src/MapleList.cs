/// <summary>
/// A List that reads its size as Length.
/// </summary>
public class MapleList<T> : System.Collections.Generic.List<T>
{
	public MapleList()
	{
	}

	public MapleList(int capacity) : base(capacity)
	{
	}

	public int Length
	{
		get { return Count; }
	}
}
