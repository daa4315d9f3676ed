using System;
using UnityEngine;

/// <summary>
/// Base class for animating <see cref="Graphic"/>s in an <see cref="AbstractAnimatedUI"/>.
/// Handles the playback of individual <see cref="AbstractAnimationClip"/>s; borrows terminology from tools like Unity's Mecanim and Adobe's After Effects.
/// </summary>
public abstract class AbstractAnimator : MonoBehaviour
{
    /// <summary>
    /// The default loop mode for animations. Mostly used for animations without an explicity set looping behaviour.
    /// </summary>
    [SerializeField]
    protected LoopMode defaultLoopMode = LoopMode.Loop;

    /// <summary>
    /// Queue of clips that are waiting to be played after the current <see cref="CurrentAnimation"/> has completed.
    /// </summary>
    protected MapleList<IAnimationClip> queue = new MapleList<IAnimationClip>();

    /// <summary>
    /// Offset from the natural progress through the <see cref="CurrentAnimation"/>, in seconds. Shouldn't exceed the range [0 ... Duration].
    /// </summary>
    protected float elapsedTime;

    /// <summary>
    /// The default loop mode for animations. Mostly used for animations without an explicity set looping behaviour.
    /// </summary>
    public LoopMode DefaultLoopMode
    {
        get
        {
            // A clip whose LoopMode is Default resolves to this property, so it must never return
            // Default. Otherwise the switches in Stop and TickAnimation would match no case.
            if (defaultLoopMode == LoopMode.Default)
            {
                defaultLoopMode = LoopMode.Loop;
            }

            return defaultLoopMode;
        }
        set
        {
            defaultLoopMode = value;
        }
    }

    /// <summary>
    /// Returns true if the <see cref="CurrentAnimation"/> is transitioning through its sequence of frames.
    /// Does not return true if <see cref="CurrentAnimation"/> has stopped or is paused.
    /// </summary>
    public bool IsPlaying
    {
        get;
        protected set;
    }

    /// <summary>
    /// Miltiplier used to replay animation at faster/slower speed. Defaults to 1.
    /// </summary>
    public float TimeScale
    {
        get;
        set;
    }

    /// <summary>
    /// The current direction in which the animation is played. 1 for forwards; -1 for backwards.
    /// </summary>
    public int Direction
    {
        get;
        set;
    }

    /// <summary>
    /// The numeric index of the frame currently being displayed. Indices are zero-based.
    /// </summary>
    public int CurrentFrame
    {
        get;
        protected set;
    }

    /// <summary>
    /// The normalized percentage through the animation's total duration. Values range from 0 (first frame) to 1 (last frame).
    /// </summary>
    public float PercentComplete
    {
        get;
        protected set;
    }

    /// <summary>
    /// The animation currently being viewed.
    /// </summary>
    public IAnimationClip CurrentAnimation
    {
        get;
        protected set;
    }

    /// <summary>
    /// Invoked when this animator has been initialized when <see cref="MonoBehaviour.Awake()"/> was called.
    /// </summary>
    protected virtual void Awake()
    {
        Direction = 1;
        TimeScale = 1;
        // -1 is never a valid index, so the first evaluated frame always differs and fires
        // OnCurrentFrameUpdated.
        CurrentFrame = -1; // Force Update on first playthrough
        PercentComplete = 0;
    }

    public abstract IAnimationClip GetAnimation(string name);

    /// <summary>
    /// Replaces the current animation with the specified and resumes playback from its starting frame (based on <see cref="Direction"/>).
    /// If the animation is not found, nothing happens.
    /// </summary>
    /// <param name="name"></param>
    public void Play(string name)
    {
        // A null result from GetAnimation is caught by PlayFromPercentage, which logs a warning
        // and returns.
        Play(GetAnimation(name));
    }

    /// <summary>
    /// Replaces the current animation with the specified and resumes playback from its starting frame (based on <see cref="Direction"/>).
    /// </summary>
    /// <param name="clip"></param>
    public void Play(IAnimationClip clip)
    {
        PlayFromPercentage(clip, 0);
    }

    /// <summary>
    /// Replaces the current animation  with the specified and resumes playback from the provided frame.
    /// If the animation is not found, nothing happens.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="frame"></param>
    public void PlayFromFrame(string name, int frame)
    {
        PlayFromFrame(GetAnimation(name), frame);
    }

    /// <summary>
    /// Replaces the current animation  with the specified and resumes playback from the provided frame.
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="frame"></param>
    public void PlayFromFrame(IAnimationClip clip, int frame)
    {
        if (clip == null || clip.NumberOfFrames == 0)
        {
            Debug.LogWarning("Can't play empty clip.");
            return;
        }

        // Only frames past the end are wrapped. A negative frame gives a negative percentage,
        // which PlayFromPercentage clamps to 0.
        if (frame >= clip.NumberOfFrames)
        {
            frame = Calculator.Wrap(frame, clip.NumberOfFrames - 1, 0);
        }

        float percentage = 0;
        if (Direction > 0)
        {
            // Going forwards, frame 3 of 10 gives 0.3, which GetFrameFromPercentage maps back to
            // frame 3.
            percentage = (float)frame / (float)clip.NumberOfFrames;
        }
        else
        {
            // Going backwards, the position is counted from the last frame instead of the first.
            percentage = (float)(clip.NumberOfFrames - 1 - frame) / (float)clip.NumberOfFrames;
        }

        PlayFromPercentage(clip, percentage);
    }

    /// <summary>
    /// Replaces the current animation with the specified and resumes playback from the provided normalized percentage between 0 (first frame) and 1 (last frame).
    /// Respects <see cref="Direction"/>.
    /// If the animation is not found, nothing happens.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="percentage"></param>
    public void PlayFromPercentage(string name, float percentage)
    {
        PlayFromPercentage(GetAnimation(name), percentage);
    }

    /// <summary>
    /// Replaces the current animation with the specified and resumes playback from the provided normalized percentage between 0 (first frame) and 1 (last frame).
    /// Respects <see cref="Direction"/>.
    /// </summary>
    /// <param name="clip"></param>
    /// <param name="percentage"></param>
    public void PlayFromPercentage(IAnimationClip clip, float percentage)
    {
        if (clip == null || clip.NumberOfFrames == 0)
        {
            Debug.LogWarning("Can't play empty clip.");
            return;
        }

        IAnimationClip previousClip = this.CurrentAnimation;
        float previousPercentage = this.PercentComplete;

        // Playing a clip directly discards every pending queued clip.
        ClearQueue();

        PercentComplete = Mathf.Clamp01(percentage);
        CurrentAnimation = clip;
        IsPlaying = true;

        // Backwards, the frame is counted from the last one, as PlayFromFrame counts it.
        CurrentFrame = Direction < 0 ? CurrentAnimation.NumberOfFrames - 1 - GetFrameFromPercentage(PercentComplete) : GetFrameFromPercentage(PercentComplete);
        // Keeping elapsedTime in step with PercentComplete makes the next tick continue from here.
        // For example, 0.25 of a 2 s clip gives 0.5 s.
        elapsedTime = PercentComplete * CurrentAnimation.Duration;
        // The clip-changed hook runs before the frame hook, so subclasses see the new clip when
        // the frame is rendered.
        OnCurrentAnimationUpdated(previousClip, previousPercentage);
        OnCurrentFrameUpdated();
    }

    /// <summary>
    /// Pauses the animation at its current frame.
    /// </summary>
    public void Pause()
    {
        IsPlaying = false;
    }

    /// <summary>
    /// Resumes the <see cref="CurrentAnimation"/> from its current frame. Does nothing if <see cref="CurrentAnimation"/> is not started.
    /// </summary>
    public void Resume()
    {
        if (CurrentAnimation == null || CurrentAnimation.NumberOfFrames == 0)
        {
            Debug.LogWarning("Can't resume empty animation.");
            return;
        }

        // elapsedTime is untouched, so playback continues from where Pause left it.
        IsPlaying = true;
    }

    /// <summary>
    /// Resets the current animation and evaluate the current frame. 
    /// </summary>
    public void Stop()
    {
        IsPlaying = false;
        elapsedTime = 0;
        ClearQueue();

        if (CurrentAnimation == null)
        {
            return;
        }

        LoopMode loopMode = CurrentAnimation.LoopMode;
        if (loopMode == LoopMode.Default)
        {
            loopMode = DefaultLoopMode;
        }

        int nextFrame = 0;
        switch (loopMode)
        {
            // A clamped clip rests on its final frame, so stopping it shows that frame; the other
            // modes rest on frame 0.
            case (LoopMode.Clamp):
                nextFrame = CurrentAnimation.NumberOfFrames - 1;
                break;

            case (LoopMode.Once):
            case (LoopMode.Loop):
            case (LoopMode.PingPong):
                nextFrame = 0;
                break;
        }

        // Listeners are notified only when the shown frame actually changes.
        if (CurrentFrame != nextFrame)
        {
            CurrentFrame = nextFrame;
            OnCurrentFrameUpdated();
        }
    }

    /// <summary>
    /// Adds to the end of a queue of <see cref="AnimationClip"/>s that will play after the <see cref="CurrentAnimation"/> is finished.
    /// </summary>
    /// <param name="name"></param>
    public void Queue(string name)
    {
        Queue(GetAnimation(name));
    }

    /// <summary>
    /// Adds to the end of a queue of <see cref="AnimationClip"/>s that will play after the <see cref="CurrentAnimation"/> is finished.
    /// </summary>
    /// <param name="clip"></param>
    public void Queue(IAnimationClip clip)
    {
        if (clip == null || clip.NumberOfFrames == 0)
        {
            Debug.LogWarning("Can't queue empty clip.");
            return;
        }

        // A paused animator counts as not playing, so queuing while paused replaces the current
        // clip. Play also clears anything already queued.
        if (IsPlaying == false)
        {
            Play(clip);
        }
        else
        {
            queue.Add(clip);
        }
    }

    /// <summary>
    /// Determines whether an individual <see cref="AnimationClip"/> is in the queue by name.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public bool IsQueued(string name)
    {
        return IsQueued(GetAnimation(name));
    }

    /// <summary>
    /// Determines whether an individual <see cref="AnimationClip"/> is queued up to play.
    /// </summary>
    /// <param name="clip"></param>
    /// <returns></returns>
    public bool IsQueued(IAnimationClip clip)
    {
        if (clip == null)
        {
            return false;
        }

        return queue.Contains(clip);
    }

    /// <summary>
    /// Removes all animations from the queue of <see cref="AnimationClip"/> that were waiting to be played.
    /// </summary>
    public void ClearQueue()
    {
        queue.Clear();
    }

    private void PlayNextFromQueue()
    {
        // This requires a non-empty queue; the only caller checks queue.Length first.
        IAnimationClip nextClip = queue[0];
        queue.RemoveAt(0);

        var previousClip = CurrentAnimation;
        // The previous clip is reported as having run to its end.
        var previousFromPercentage = 1f;

        int nextFrame = 0;
        if (Direction < 0)
        {
            // Backwards playback enters the new clip on its last frame.
            nextFrame = nextClip.NumberOfFrames - 1;
        }

        CurrentAnimation = nextClip;
        CurrentFrame = nextFrame;
        OnCurrentAnimationUpdated(previousClip, previousFromPercentage);
        OnCurrentFrameUpdated();

        // This applies the carried-over elapsedTime to the new clip. If the leftover exceeds the
        // new clip's Duration, it can chain straight into further queued clips.
        TickAnimation(0);
    }

	#region Mono Events

    /// <summary>
    /// Accumulates a progress counter based on the associated update cycle.
    /// </summary>
    protected virtual void Update()
    {
        TickAnimation(Time.deltaTime * TimeScale);
    }

    #endregion // Mono Events

    private void TickAnimation(float deltaTime)
    {
        // With a TimeScale of 0, time does not advance and nothing is evaluated.
        if (IsPlaying == false || CurrentAnimation == null || TimeScale == 0)
        {
            return;
        }

        elapsedTime += deltaTime;

        PercentComplete = Mathf.Clamp01(elapsedTime / CurrentAnimation.Duration);
        EvaluateAnimation(PercentComplete);

        // Everything below handles reaching the end of the clip.
        if (PercentComplete < 1)
        {
            return;
        }

        bool queueWaiting = true;
        LoopMode loopMode = CurrentAnimation.LoopMode;
        if (loopMode == LoopMode.Default)
        {
            loopMode = DefaultLoopMode;
        }

        // Nudge PingPong animation to play In while there's a queue.
        if (loopMode == LoopMode.PingPong && Direction > 0)
        {
            Direction *= -1;
            // Stepping back by one frame period short of Duration keeps the turnaround frame from
            // being held twice as long. With Duration 1 and FrameRate 10, elapsedTime 1.03 becomes
            // 0.13, so the reversed pass starts just past the end frame.
            elapsedTime -= CurrentAnimation.Duration - (1f / CurrentAnimation.FrameRate);

            PercentComplete = Mathf.Clamp01(elapsedTime / CurrentAnimation.Duration);
            EvaluateAnimation(PercentComplete);

            // The bounce landed inside the clip, so the return leg plays before any queued clip
            // starts. A PingPong clip only hands over to the queue once it has come back.
            if (PercentComplete < 1)
            {
                queueWaiting = false;
            }
        }

        // Play next animation in queue
        if (queue.Length > 0 && queueWaiting)
        {
            // Reset to backwards
            if (loopMode == LoopMode.PingPong)
            {
                // The return leg left Direction at -1; flipping it again means the queued clip
                // starts forwards.
                Direction *= -1;
            }

            // The overshoot past this clip's end carries into the next clip. With Duration 1 and
            // elapsedTime 1.2, the next clip starts 0.2 s in.
            elapsedTime -= CurrentAnimation.Duration;
            PlayNextFromQueue();
            return;
        }

        // Reached end of sequence
        switch (loopMode)
        {
            // The last frame stays shown while elapsedTime returns to 0.
            case (LoopMode.Clamp):
                IsPlaying = false;
                elapsedTime = 0;
                break;

            case (LoopMode.Once):
                IsPlaying = false;
                elapsedTime = 0;
                // Once returns to its start frame (the last frame when playing backwards) without
                // stepping through the frames between.
                SnapEvaluateAnimation(0);
                break;

            case (LoopMode.Loop):
                // The loop handles a tick that spans several durations. Elapsed 2.3 on a 1 s clip
                // takes two passes and ends at 0.3. SnapEvaluateAnimation(0) jumps to the start
                // frame, so the wrap does not step back through every frame.
                while (elapsedTime >= CurrentAnimation.Duration)
                {
                    elapsedTime -= CurrentAnimation.Duration;

                    PercentComplete = Mathf.Clamp01(elapsedTime / CurrentAnimation.Duration);
                    SnapEvaluateAnimation(0);
                    EvaluateAnimation(PercentComplete);
                }
                break;

            case (LoopMode.PingPong):
                // Each pass is one bounce, so a large tick can reverse direction more than once.
                while (elapsedTime >= CurrentAnimation.Duration)
                {
                    Direction *= -1;
                    elapsedTime -= CurrentAnimation.Duration - (1f / CurrentAnimation.FrameRate);

                    PercentComplete = Mathf.Clamp01(elapsedTime / CurrentAnimation.Duration);
                    EvaluateAnimation(PercentComplete);
                }
                break;
        }
    }

    /// <summary>
    /// Calculates and renders the specific frame, based on the progress through the animation.
    /// </summary>
    /// <param name="percentage"></param>
    protected virtual void EvaluateAnimation(float percentage)
    {
        // When playing backwards, progress 0 maps to the last frame and 1 to the first.
        if (Direction < 0)
        {
            percentage = 1 - percentage;
        }

        int nextFrame = GetFrameFromPercentage(percentage);

        // Advance incrementally toward next frame over multiple fixed ticks.
        int moveNextFrame = Calculator.Sign(nextFrame - CurrentFrame);

        // Each frame crossed fires its own update; moving from frame 2 to 5 fires for 3, 4 and 5.
        while (CurrentFrame != nextFrame)
        {
            CurrentFrame += moveNextFrame;
            OnCurrentFrameUpdated();
        }
    }

    /// <summary>
    /// Calculates and renders the specific frame immediately, based on the progress through the animation.
    /// Does not attempt to advance to skipped frames incrementally.
    /// </summary>
    /// <param name="percentage"></param>
    protected virtual void SnapEvaluateAnimation(float percentage)
    {
        if (Direction < 0)
        {
            percentage = 1 - percentage;
        }

        int nextFrame = GetFrameFromPercentage(percentage);

        // Advance immediately
        if (CurrentFrame != nextFrame)
        {
            CurrentFrame = nextFrame;
            OnCurrentFrameUpdated();
        }
    }

    protected int GetFrameFromPercentage(float percentage)
    {
        // A percentage of exactly 1 would index one past the end. With 10 frames, 0.95 gives 9,
        // and 1.0 gives 10, which is pulled back to 9. This needs CurrentAnimation to be set.
        int nextFrame = Mathf.FloorToInt(percentage * CurrentAnimation.NumberOfFrames);

        if (nextFrame == CurrentAnimation.NumberOfFrames)
        {
            nextFrame--;
        }

        return nextFrame;
    }

    /// <summary>
    /// This is an empty hook; it runs when a new clip replaces CurrentAnimation and receives the
    /// clip and percentage being left.
    /// </summary>
    protected virtual void OnCurrentAnimationUpdated(IAnimationClip previousClip, float previousPercentage)
    {
    }

    /// <summary>
    /// This is called after every change of CurrentFrame, including each intermediate frame crossed
    /// during a tick.
    /// </summary>
    protected abstract void OnCurrentFrameUpdated();
}
