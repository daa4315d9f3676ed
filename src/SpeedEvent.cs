/*
 * Marks a speed change, limited in the Inspector to 0.5–2, whose span runs eventDelayInEighths
 * eighths past its start before the next event is processed.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu]
public class SpeedEvent : SongEvent
{
    [Range(0.5f, 2f)]
    [Header("Game will be mirrored until another mirror event disables it.")]
    public float speed = 1f;

    [Header("How long until we process the next event?")]
    public int eventDelayInEighths = 6;

    public override void InitializeTimeData(SongTime startTime)
    {
        base.InitializeTimeData(startTime);
        endTime = startTime + new SongTime(0, 0, eventDelayInEighths);
    }
}
