/*
 * Shows a short text banner when MusicState raises song events. Mirror toggles, speed changes and
 * song completion each set a message, and the label squashes and stretches briefly. It then clears
 * after one quarter delay. Awake blanks the label before Start subscribes, so any text set in the
 * scene never shows. Other event types leave the label untouched.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UISongEvent : MonoBehaviour {
    MusicState musicState;

    CanvasGroup canvasGroup;
    Text label;

    void Awake() {
        label = GetComponentInChildren<Text>();
        label.text = string.Empty;
    }

    // Use this for initialization
    void Start () {
        // Start runs after Awake, so the label is found and blanked before any event can arrive.
        musicState = FindObjectOfType(typeof(MusicState)) as MusicState;
        musicState.OnSongEvent.AddListener(OnSongEvent);
    }

    void OnSongEvent(SongEvent songEvent) {
        if (songEvent is MirrorEvent) {
            if ((songEvent as MirrorEvent).mirror) {
                label.text = "Mirror!";
            }
            else {
                label.text = "Unmirror!";
            }
            // A new label ends the last one's animation, so its delayed clear can't blank this one.
            StopAllCoroutines();
            StartCoroutine(AnimateLabel());
        }
        else if (songEvent is SpeedEvent) {
            // Speed is compared with 1: exactly 1 reads normal, 0.5 reads slow down, and 1.5 reads
            // speed up.
            if ((songEvent as SpeedEvent).speed == 1) {
                label.text = "Normal Speed!";
            }
            else if ((songEvent as SpeedEvent).speed < 1) {
                label.text = "Slow Down!";
            }
            else {
                label.text = "Speed Up!";
            }
            StopAllCoroutines();
            StartCoroutine(AnimateLabel());
        }
        else if (songEvent is SongCompleteEvent) {
            label.text = "Song Complete!";
            StopAllCoroutines();
            StartCoroutine(AnimateLabel());
        }
    }

    /// <summary>
    /// The label squashes to 1.2 by 0.6, then stretches to 0.6 by 1.2, for 0.04 s each. It then
    /// returns to normal scale and holds for one quarter delay before the text is cleared.
    /// </summary>
    IEnumerator AnimateLabel() {
        Vector3 scale = Vector3.one;
        scale.x = 1.2f;
        scale.y = 0.6f;

        label.transform.localScale = scale;
        yield return StartCoroutine(Auto.Wait(0.04f));
        scale.x = 0.6f;
        scale.y = 1.2f;
        label.transform.localScale = scale;
        yield return StartCoroutine(Auto.Wait(0.04f));
        label.transform.localScale = Vector3.one;

        yield return StartCoroutine(Auto.Wait(musicState.QuarterDelayInSeconds));
        label.text = string.Empty;
    }

}
