/// <summary>
/// How close a pose was to its time, from a miss to a marvelous hit; the value is the points it
/// gives.
/// </summary>
public enum Score
{
	Miss = 0,
	Boo,
	Good,
	Great,
	Perfect,
	Marvelous
}
