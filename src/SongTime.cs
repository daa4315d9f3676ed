/// <summary>
/// A point in the song: the measure, the quarter within it (0 to 3) and the eighth within it (0
/// to 7).
/// </summary>
public struct SongTime
{
	public int measure;
	public int quarter;
	public int eighth;

	public SongTime(int measure, int quarter, int eighth)
	{
		this.measure = measure;
		this.quarter = quarter;
		this.eighth = eighth;
	}

	/// <summary>
	/// Adds measures and eighths; every 8 eighths carry into a measure, and the quarter is the one
	/// the resulting eighth falls in.
	/// </summary>
	public static SongTime operator +(SongTime a, SongTime b)
	{
		int eighths = a.eighth + b.eighth;
		int eighth = eighths % 8;
		return new SongTime(a.measure + b.measure + eighths / 8, eighth / 2, eighth);
	}

	/// <summary>
	/// Times are equal when measure and eighth are; the quarter follows from the eighth.
	/// </summary>
	public static bool operator ==(SongTime a, SongTime b)
	{
		return a.measure == b.measure && a.eighth == b.eighth;
	}

	public static bool operator !=(SongTime a, SongTime b)
	{
		return !(a == b);
	}

	public static bool operator <(SongTime a, SongTime b)
	{
		return a.measure < b.measure || (a.measure == b.measure && a.eighth < b.eighth);
	}

	public static bool operator >(SongTime a, SongTime b)
	{
		return b < a;
	}

	public override bool Equals(object obj)
	{
		return obj is SongTime && this == (SongTime)obj;
	}

	public override int GetHashCode()
	{
		return measure * 8 + eighth;
	}

	public override string ToString()
	{
		return measure + ":" + quarter + ":" + eighth;
	}
}
