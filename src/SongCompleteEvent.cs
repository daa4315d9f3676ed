/*
 * Ends the song's event list; its span is set to 800 eighths past its start.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class SongCompleteEvent : SongEvent
{
    public override void InitializeTimeData(SongTime startTime)
    {
        base.InitializeTimeData(startTime);
        endTime = startTime + new SongTime(0, 0, 800);
    }
}
