/// <summary>
/// What a clip does at its end. Default takes the animator's DefaultLoopMode.
/// </summary>
public enum LoopMode
{
	Default,
	Once,
	Loop,
	PingPong,
	Clamp
}
