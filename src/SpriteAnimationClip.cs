/*
 * Stores a sprite-frame animation as an asset: the frame sprites, a frame rate, a loop mode, and
 * triggers that fire a UnityEvent when a given frame is shown.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "New Sprite Animation Clip", fileName = "New Sprite Animation Clip", order = 11)]
public class SpriteAnimationClip : ScriptableObject, IAnimationClip
{
    public Sprite[] frames;
    public AnimationTrigger[] triggers;
    [SerializeField]
    private string name;
    [SerializeField]
    private float frameRate;
    [SerializeField]
    private LoopMode loopMode = LoopMode.Default;
    [System.Serializable]
    public class AnimationTrigger
    {
        public int frame;
        public string name;
        public UnityEvent OnTrigger;
    }
    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public float FrameRate
    {
        get { return frameRate; }
        set { frameRate = value; }
    }

    public LoopMode LoopMode
    {
        get { return loopMode; }
        set { loopMode = value; }
    }

    public int NumberOfFrames
    {
        get { return frames.Length; }
    }
        
    public float Duration
    {
        // Length in seconds: 12 frames at 24 fps give 0.5, and a FrameRate of 0 gives Infinity.
        get { return frames.Length / FrameRate; }
    }

    public AnimationTrigger GetAnimationTrigger(string name)
    {
        // Returns the first trigger with that name, so with duplicate names only the first is
        // found, and null when none matches.
        for (int i = 0; i < triggers.Length; i++)
        {
            if (triggers[i].name == name)
                return triggers[i];
        }
        return null;
    }
}
