// Replacement for the music-timing library (SonicBloom.Koreo): a song's clip and its tempo
// sections, the song clock read from the playing source, and a player that plays the song
// through the AudioSource beside it.
using System.Collections.Generic;
using UnityEngine;

namespace SonicBloom.Koreo
{
    /// <summary>
    /// A stretch of the song at one tempo, from StartSample on.
    /// </summary>
    public class TempoSectionDef
    {
        public int StartSample { get; }
        public double SamplesPerBeat { get; set; }
        public int BeatsPerMeasure { get; set; }

        public float GetMeasureTimeFromSampleTime(int sampleTime)
        {
            return (float)((sampleTime - StartSample) / (SamplesPerBeat * BeatsPerMeasure));
        }

        /// <summary>
        /// Beats counted from StartSample, each split into subdivisions: 2 counts eighths.
        /// </summary>
        public float GetBeatTimeFromSampleTime(int sampleTime, int subdivisions = 1)
        {
            return (float)((sampleTime - StartSample) / (SamplesPerBeat / subdivisions));
        }
    }

    public class Koreography : ScriptableObject
    {
        public AudioClip sourceClip;
        public List<TempoSectionDef> tempoSections = new List<TempoSectionDef>();

        public TempoSectionDef GetTempoSectionAtIndex(int index)
        {
            return tempoSections[index];
        }
    }

    /// <summary>
    /// The clock of the song that was loaded last.
    /// </summary>
    public static class Koreographer
    {
        internal static Players.SimpleMusicPlayer player;

        public static int GetSampleTime()
        {
            return player == null ? 0 : player.Source.timeSamples;
        }

        public static int GetSampleRate()
        {
            return player == null || player.Source.clip == null ? 0 : player.Source.clip.frequency;
        }
    }
}

namespace SonicBloom.Koreo.Players
{
    public class SimpleMusicPlayer : MonoBehaviour
    {
        internal AudioSource Source
        {
            get { return GetComponent<AudioSource>(); }
        }

        public void LoadSong(Koreography koreography, int startSampleTime, bool autoPlay)
        {
            Source.clip = koreography.sourceClip;
            Source.timeSamples = startSampleTime;
            Koreographer.player = this;
            if (autoPlay)
            {
                Play();
            }
        }

        public void Play()
        {
            Source.Play();
        }
    }
}
