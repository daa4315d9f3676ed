/*
 * Drives one dancer: either the NPC, which plays a pattern's poses on their scheduled eighths, or
 * the player, whose button presses are scored against those poses. An outside caller feeds it in
 * order. OnGameStart supplies the MusicState used for timing and audio, and must come before
 * OnTurnStart, which hands over a SongEvent. OnEighth or Update then step through the pattern, and
 * OnTurnEnd and OnSongComplete decide death or victory. Scoring moves the shared GameState health
 * and raises OnScore for listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class Puppet : MonoBehaviour
{
    [System.Serializable]
    public class ScoreEvent : UnityEvent<Score> { }

    [System.Serializable]
    public class PoseCue
    {
        public Pose pose;
        public AudioClip clip;
    }

    public bool isNPC = false;

    public PoseCue[] poseCues;

    /// <summary>
    /// These are created in Awake rather than serialized, so listeners can only be added once Awake
    /// has run.
    /// </summary>
    [System.NonSerialized]
    public ScoreEvent OnScore;
    [System.NonSerialized]
    public UnityEvent OnDeath;
    [System.NonSerialized]
    public UnityEvent OnWin;

    private SpriteAnimator animator;
    private MusicState musicState;
    private SongEvent songEvent;
    /// <summary>
    /// Index into the pattern's poses of the next slot to play or score; -1 means the player has no
    /// pose left to hit in this pattern.
    /// </summary>
    private int targetPoseIndex;
    private int totalScoreForPattern;
    private int totalPenaltyForPattern;
    private bool takingTurn = false;

    private void Awake()
    {
        animator = GetComponentInChildren<SpriteAnimator>();
        OnScore = new ScoreEvent();
        OnDeath = new UnityEvent();
        OnWin = new UnityEvent();

        // Special case for testing scenes starting in the middle of the round.
        if (GameState.Instance.health <= 0f) 
        {
            GameState.Instance.health = GameState.startingHealth;
        }
    }

    private void OnDisable()
    {
        // These null checks cover events that Awake has not created yet.
        if (OnScore != null) OnScore.RemoveAllListeners();
        if (OnDeath != null) OnDeath.RemoveAllListeners();
        if (OnWin != null) OnWin.RemoveAllListeners();
    }

    public void OnGameStart(MusicState musicState)
    {
        this.musicState = musicState;
    }

    public void OnMeasure(SongTime time)
    {
    }

    public void OnQuarter(SongTime time)
    {
    }

    public void OnEighth(SongTime time)
    {
        // We only have timing data for NPCs. The player relies on input.
        if (takingTurn && isNPC && songEvent is PatternEvent)
        {
            PatternEvent pattern = songEvent as PatternEvent;
            
            // The index advances only when the current eighth equals the target slot's time. Idle
            // slots are stepped over without a pose: if slot 2 is Idle, nothing plays on that
            // eighth, but the index moves to 3.
            if (targetPoseIndex < pattern.poses.Length && pattern.poseTimes[targetPoseIndex] == time)
            {
                if (pattern.poses[targetPoseIndex] != Pose.Idle)
                {
                    PlayPose(pattern.poses[targetPoseIndex]);
                }

                ++targetPoseIndex;
            }
        }
    }

    public void OnTurnStart(SongEvent songEvent)
    {
        // Special case for testing scenes starting in the middle of the round.
        if (GameState.Instance.health <= 0f) 
        {
            // Returning here leaves takingTurn false, so the following OnTurnEnd does nothing.
            return;
        }

        this.songEvent = songEvent;
        takingTurn = true;
        // The lead walks every slot from 0; the player's first target is the first non-Idle pose.
        targetPoseIndex = 0;
        // For example, poses Idle, Idle, Up give a first target of index 2, and an all-Idle
        // pattern gives -1.
        if (!isNPC && (songEvent as PatternEvent).poses[0] == Pose.Idle)
        {
            SetNextTargetPose(songEvent as PatternEvent);
        }
        totalScoreForPattern = 0;

        // Make sure our timing is as accurate as possible!
        animator.TimeScale = musicState.AudioSource.pitch;
    }

    public void OnTurnEnd()
    {
        if (!takingTurn) return;
        takingTurn = false;

        if (GameState.Instance.health <= 0f)
        {
            animator.Play("lose");
            OnDeath.Invoke();
        }
    }

    public void OnSongComplete()
    {
        if (!isNPC && GameState.Instance.health > 0f)
        {
            animator.Play("celebrate");
            OnWin.Invoke();
        }
    }

    private void Update()
    {
        // Keeps the idle loop in step with the song; this relies on OnGameStart having already set
        // musicState.
        if (animator.CurrentAnimation != null && animator.CurrentAnimation.Name == "idle")
        {
            animator.CurrentAnimation.FrameRate = musicState.FrameRate * 2f;
        }

        // NPCs are driven by OnEighth, so only the player reads input here.
        if (isNPC || !takingTurn) return;

        if (songEvent is PatternEvent)
        {
            UpdatePatternEvent(songEvent as PatternEvent);
        }
    }

    private void UpdatePatternEvent(PatternEvent pattern)
    {
        bool pressed = false;
        Pose playedPose = Pose.Idle;
        
        // The checks run in order, so on a frame with several presses the last one wins: Up and
        // Right together play Right, and Submit beats all of them.
        if (PlayerActions.Instance.Up.WasPressed)
        {
            pressed = true;
            playedPose = Pose.Up;
        }

        if (PlayerActions.Instance.Down.WasPressed)
        {
            pressed = true;
            playedPose = Pose.Down;
        }

        if (PlayerActions.Instance.Left.WasPressed)
        {
            pressed = true;
            playedPose = Pose.Left;
        }

        if (PlayerActions.Instance.Right.WasPressed)
        {
            pressed = true;
            playedPose = Pose.Right;
        }

        if (PlayerActions.Instance.Submit.WasPressed)
        {
            pressed = true;
            playedPose = Pose.Special;
        }

        if (pressed)
        {
            PlayPose(playedPose);

            // A press when targetPoseIndex is -1 costs a Miss, so any extra pose after the pattern
            // is finished is penalized.
            if (targetPoseIndex >= 0)
            {
                // Score the player's action.
                if (DoesPoseMatchTarget(playedPose, pattern.poses[targetPoseIndex]))
                {
                    ScoreTargetPose(musicState.GetScoreForTargetTime(pattern.poseTimes[targetPoseIndex]));
                }
                else 
                {
                    ScoreTargetPose(Score.Miss);
                }

                SetNextTargetPose(pattern);
            }
            else
            {
                // Our player tried to pose when none was requested.
                ScoreTargetPose(Score.Miss);
            }
        }
        else // Player didn't play a pose, but we could still be continuing or finishing the pattern.
        {
            // Without a press, the target counts as missed only once MusicState reports that its
            // time has passed; the index then moves on, so a slot is never scored twice.
            if (targetPoseIndex >= 0 && musicState.MissedTime(pattern.poseTimes[targetPoseIndex]))
            {
                ScoreTargetPose(Score.Miss);
                SetNextTargetPose(pattern);
            }
        }
    }

    private bool DoesPoseMatchTarget(Pose pose, Pose target)
    {
        // When mirroring, Up and Down swap and Left and Right swap; Special and any other pose
        // must match exactly.
        if (musicState.Mirroring)
        {
            if (target == Pose.Up) return pose == Pose.Down;
            if (target == Pose.Down) return pose == Pose.Up;
            if (target == Pose.Left) return pose == Pose.Right;
            if (target == Pose.Right) return pose == Pose.Left;
            return pose == target;
        }
        else 
        {
            return pose == target;
        }
    }

    private void ScoreTargetPose(Score score)
    {
        int scores = (int)score;
        // Health changes by score minus penalty, which is 2 × score − 5. Marvelous (5) gives +5, a
        // score worth 3 gives +1, and one worth 2 gives −1.
        int penalty = (int)Score.Marvelous - (int)score;

        GameState.Instance.health += (scores - penalty);
        // Clamping keeps health between 0, which OnTurnEnd reads as death, and startingHealth.
        GameState.Instance.health = Mathf.Clamp(GameState.Instance.health, 0f, GameState.startingHealth);

        totalScoreForPattern += scores;
        totalPenaltyForPattern += penalty;
        OnScore.Invoke(score);
    }

    private void SetNextTargetPose(PatternEvent pattern)
    {
        // Look for whether we have another pose to target later in the pattern.
        bool foundNextPose = false;
        // Scans forward from the slot after the current one and stops at the first non-Idle pose.
        for (int i = targetPoseIndex + 1; i < pattern.poses.Length; ++i)
        {
            if (pattern.poses[i] != Pose.Idle)
            {
                targetPoseIndex = i;
                foundNextPose = true;
                break;
            }
        }

        // If not, we're finished with this pattern.
        if (!foundNextPose)
        {
            targetPoseIndex = -1;
        }
    }

    private void PlayPose(Pose pose)
    {
        AudioClip clip = GetClipForPose(pose);
        if (clip != null)
        {
            // The cue plays as a one-shot through the music player's AudioSource, so it overlaps
            // the song rather than replacing it.
            musicState.MusicPlayer.GetComponent<AudioSource>().PlayOneShot(clip);
        }

        // Each animated pose queues idle so the dancer returns to it afterward; Idle itself has no
        // case, so it changes no animation.
        switch (pose)
        {
            case Pose.Up:
            {
                animator.Play("flexUp");
                animator.Queue("idle");
                break;
            }

            case Pose.Down:
            {
                animator.Play("flexDown");
                animator.Queue("idle");
                break;
            }

            case Pose.Left:
            {
                animator.Play("flexLeft");
                animator.Queue("idle");
                break;
            }

            case Pose.Right:
            {
                animator.Play("flexRight");
                animator.Queue("idle");
                break;
            }

            case Pose.Special:
            {
                animator.Play("juice");
                animator.Queue("idle");
                break;
            }
        }
    }

    private AudioClip GetClipForPose(Pose pose)
    {
        // The first cue whose pose matches wins; null means the pose plays without sound.
        for (int i = 0; i < poseCues.Length; ++i)
        {
            if (poseCues[i].pose == pose)
            {
                return poseCues[i].clip;
            }
        }

        return null;
    }
}
