/*
 * Plays SpriteAnimationClip assets on this object's SpriteRenderer. Awake clones every clip, and
 * each frame change reported by the base animator sets the sprite and fires that frame's triggers.
 */
using UnityEngine;

public class SpriteAnimator : AbstractAnimator
{
    public SpriteAnimationClip[] animations;
    public SpriteAnimationClip playOnAwake;
    [System.NonSerialized]
    public SpriteRenderer spriteRenderer;

    protected override void Awake()
    {
        base.Awake();

        spriteRenderer = GetComponent<SpriteRenderer>();
        for (int i = 0; i < animations.Length; i++)
        {
            // The clones are what play, so runtime changes leave the shared assets untouched.
            animations[i] = Instantiate(animations[i]);
        }
        if (playOnAwake != null)
        {
            // This clone is separate from any matching entry in animations.
            playOnAwake = Instantiate(playOnAwake);
            // Starts at a random frame from 0 to NumberOfFrames - 1.
            PlayFromFrame(playOnAwake, Random.Range(0, playOnAwake.NumberOfFrames));
        }
    }


    public override IAnimationClip GetAnimation(string name)
    {
        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i].Name == name)
                return animations[i];
        }
        Debug.LogWarning("Can't find animation: " + name);
        return null;
    }

    protected override void OnCurrentFrameUpdated()
    {
        var clip = CurrentAnimation as SpriteAnimationClip;
        spriteRenderer.sprite = clip.frames[CurrentFrame];
        // Every trigger set for the current frame fires, in array order.
        for (int i = 0; i < clip.triggers.Length; i++)
        {
            if (clip.triggers[i].frame == CurrentFrame)
            {
                clip.triggers[i].OnTrigger.Invoke();
            }
        }
    }
}
