/// <summary>
/// QuadIn starts slowly and speeds up; QuadOut starts fast and slows down.
/// </summary>
public enum Ease
{
	QuadIn,
	QuadOut
}
