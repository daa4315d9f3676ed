/*
 * Shows the current song position each frame as measure, quarter and eighth text. The values come
 * from Koreographer's sample time, read through the koreography's tempo section at index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using SonicBloom.Koreo;

public class UIBeatTime : MonoBehaviour
{
    public Koreography koreography;

    private Text text;
    private TempoSectionDef tempoSection;
    private SongTime currentTime;

    private void Awake()
    {
        text = GetComponent<Text>();
        tempoSection = koreography.GetTempoSectionAtIndex(1);
        currentTime = new SongTime();
    }

    private void Update()
    {
        int sampleTime = Koreographer.GetSampleTime();
        float measureTime = tempoSection.GetMeasureTimeFromSampleTime(sampleTime);
        float quarterTime = tempoSection.GetBeatTimeFromSampleTime(sampleTime);
        float eighthTime = tempoSection.GetBeatTimeFromSampleTime(sampleTime, 2); // Number of divisions.

        currentTime.measure = Mathf.FloorToInt(measureTime);
        // Beat counts are floored and wrapped. A beat time of 13.6 gives quarter 13 % 4 = 1, and
        // an eighth time of 13.6 (two divisions per beat) gives 13 % 8 = 5; the measure is not
        // wrapped.
        currentTime.quarter = Mathf.FloorToInt(quarterTime) % 4;
        currentTime.eighth = Mathf.FloorToInt(eighthTime) % 8;
        text.text = "Measure: " + currentTime.measure + "\nQuarter: " + currentTime.quarter + "\nEighth: " + currentTime.eighth;
    }
}
