/*
 * Marks a mirror toggle in the song's event list; its span runs eventDelayInEighths eighths past
 * its start before the next event is processed.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class MirrorEvent : SongEvent
{
    [Header("Game will be mirrored until another mirror event disables it.")]
    public bool mirror = true;

    [Header("How long until we process the next event?")]
    public int eventDelayInEighths = 6;

    public override void InitializeTimeData(SongTime startTime)
    {
        base.InitializeTimeData(startTime);
        endTime = startTime + new SongTime(0, 0, eventDelayInEighths);
    }
}
