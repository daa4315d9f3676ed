/// <summary>
/// Idle comes first, so a new pattern is all rests.
/// </summary>
public enum Pose
{
	Idle,
	Up,
	Down,
	Left,
	Right,
	Special
}
