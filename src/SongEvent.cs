/*
 * Base timed song event; by default it lasts SongTime(1, 0, 0) from its start, and subclasses
 * replace endTime.
 */
using UnityEngine;

[System.Serializable]
public class SongEvent : ScriptableObject
{
    [System.NonSerialized]
    public SongTime startTime;
    [System.NonSerialized]
    public SongTime endTime;

    public virtual void InitializeTimeData(SongTime startTime)
    {
        this.startTime = startTime;
        endTime = startTime + new SongTime(1, 0, 0);
    }
}
