using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class UITutorialScene : MonoBehaviour {
    public UnityEngine.UI.Text label;

    public string nextScene;

    public AudioClip endTutorialClip;
    public AudioClip menuClickClip;

    UIFade fade;
    string tutorialText;
    AudioSource audioSource;
    IEnumerator revealCharactersRoutine;

    void Awake() {
        fade = GetComponent<UIFade>();
        audioSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// The text typed on the label is the source; blank it, then start revealing only after the
    /// fade-in finishes, unless a press during the fade-in has already shown it all.
    /// </summary>
    IEnumerator Start() {
        tutorialText = label.text;
        label.text = string.Empty;
        revealCharactersRoutine = RevealCharacters(tutorialText);
        yield return StartCoroutine(Auto.Wait(fade.startingDuration));
        if (revealCharactersRoutine != null)
            StartCoroutine(revealCharactersRoutine);
    }

    void Update() {
        if (PlayerActions.Instance.Submit.WasPressed || Input.GetMouseButtonDown(0)) {
            audioSource.PlayOneShot(menuClickClip);

            // A press before the reveal ends shows the full text at once; only a press after that
            // leaves the scene.
            if (revealCharactersRoutine != null) {
                StopCoroutine(revealCharactersRoutine);
                revealCharactersRoutine = null;
                label.text = tutorialText;
                return;
            }

            audioSource.PlayOneShot(endTutorialClip);
            SceneManager.LoadScene(nextScene);
        }
    }

    /// <summary>
    /// Adds one character per 0.025 s, several in one long frame.
    /// </summary>
    IEnumerator RevealCharacters(string line) {
        int characterIndex = 0;
        float elapsed = 0;
        while (characterIndex < line.Length) {
            elapsed += Time.deltaTime;
            while (elapsed >= 0.025f && characterIndex < line.Length) {
                elapsed -= 0.025f;
                label.text += line[characterIndex];
                ++characterIndex;
            }
            yield return null;
        }
        yield return null;
        // Clearing the handle marks the reveal done, so the next press loads nextScene.
        revealCharactersRoutine = null;
    }

}
