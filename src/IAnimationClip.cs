/// <summary>
/// A clip of frames as AbstractAnimator plays it.
/// </summary>
public interface IAnimationClip
{
	string Name { get; }
	float FrameRate { get; set; }
	LoopMode LoopMode { get; }
	int NumberOfFrames { get; }
	float Duration { get; }
}
