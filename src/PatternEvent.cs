using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class PatternEvent : SongEvent
{
    /// <summary>
    /// Each slot is one eighth note; Idle slots are rests.
    /// </summary>
    public Pose[] poses = new Pose[8];

    [System.NonSerialized]
    public SongTime[] poseTimes;

    public void OnEnable()
    {
        // poseTimes has the same length as poses; an asset that changes length after enabling
        // would make them differ.
        poseTimes = new SongTime[poses.Length];
    }

    public override void InitializeTimeData(SongTime startTime)
    {
        this.startTime = startTime;

        for (int i = 0; i < poseTimes.Length; ++i)
        {
            // Slot i falls i eighths after the start, so 8 slots span one measure.
            poseTimes[i] = startTime + new SongTime(0, 0, i);
        }
        
        // The end is the eighth after the last slot, so a pose in that slot is played and scored.
        endTime = startTime + new SongTime(0, 0, poseTimes.Length);
    }

    public int GetMaxPossibleScore()
    {
        int totalPossible = 0;
        for (int i = 0; i < poses.Length; ++i)
        {
            if (poses[i] != Pose.Idle)
            {
                // Each non-Idle pose can earn the best Score value, 5 points.
                totalPossible += (int)Score.Marvelous;
            }
        }

        return totalPossible;
    }
}
