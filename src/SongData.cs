/*
 * Holds a song's Koreography, the ordered events played over it, and a starting measure.
 */
using UnityEngine;
using SonicBloom.Koreo;

[System.Serializable]
[CreateAssetMenu]
public class SongData : ScriptableObject
{
    public Koreography koreography;
    public SongEvent[] songEvents;

    public int startingMeasure = 4;
}
