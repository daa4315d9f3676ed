/*
 * Runs the title screen. It fades in from black and waits for a submit press or a left click. It
 * then plays intro dialogue through the Storyteller, and when the story ends it plays a celebrate
 * animation, fades to black and loads the tutorial scene. Awake resets GameState and subscribes to
 * the storyteller events before any story can start. Update switches on flags: during dialogue a
 * press stops the typing and advances. Before the start press it waits for one, and after it
 * presses do nothing until OnStarted sets inIntroDialogue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class UITitleScreen : MonoBehaviour {
    public Image whitePanel;
    public Image blackPanel;
    public SpriteRenderer splashSprite;
    public CanvasGroup dialogueCanvasGroup;

    public Story introStory;

    public SpriteAnimator carrot;
    public AudioClip pressedStartClip;
    public AudioClip menuClickClip;
    public AudioClip[] poseClips;

    /// <summary>
    /// Set by the first press so further presses cannot restart the intro.
    /// </summary>
    bool pressedStart = false;

    Storyteller storyteller;
    private Text dialogueText;
    bool inIntroDialogue;
    private AudioSource audioSource;
    /// <summary>
    /// Counts lines shown so far. It picks both the pose clip and the flex animation for each line.
    /// </summary>
    private int lineCount = 0;
    /// <summary>
    /// Holds the running reveal so a new line or a press can stop it before more characters are
    /// appended.
    /// </summary>
    IEnumerator revealCharactersRoutine;

    void Awake() {
        // Resets run state every time the title loads, before any play begins.
        GameState.Instance.level = 0;
        GameState.Instance.health = 100;

        audioSource = GetComponent<AudioSource>();

        storyteller = GetComponent<Storyteller>();
        storyteller.OnStarted.AddListener(OnStarted);
        storyteller.OnPassage.AddListener(OnPassage);
        storyteller.OnLine.AddListener(OnLine);
        storyteller.OnChoice.AddListener(OnChoice);
        storyteller.OnEnded.AddListener(OnEnded);

        dialogueText = dialogueCanvasGroup.GetComponentInChildren<Text>();
    }

    IEnumerator Start() {
        blackPanel.color = new Color(0, 0, 0, 1);
        yield return StartCoroutine(Auto.AlphaTo(blackPanel, 0, 0.5f));
    }

    void Update() {
        if (inIntroDialogue) {
            if (PlayerActions.Instance.Submit.WasPressed || Input.GetMouseButtonDown(0)) {
                // Pressing mid-line stops the typing instead of completing it, then asks the
                // storyteller for the next line.
                if (revealCharactersRoutine != null) {
                    StopCoroutine(revealCharactersRoutine);
                    revealCharactersRoutine = null;
                }
                audioSource.PlayOneShot(menuClickClip);

                storyteller.NextLine();
            }
            return;
        }

        if (pressedStart) return;

        if (PlayerActions.Instance.Submit.WasPressed || Input.GetMouseButtonDown(0)) {
            pressedStart = true;
            audioSource.PlayOneShot(pressedStartClip);
            // Stops Start's fade-in so it cannot keep altering the black panel that
            // PlayIntroDialogue clears.
            StopAllCoroutines();
            StartCoroutine(PlayIntroDialogue());
        }
    }

    /// <summary>
    /// Swaps the splash for a solid white panel and shows the dialogue box. It starts the story
    /// only after the white fades out over 0.5 s.
    /// </summary>
    IEnumerator PlayIntroDialogue() {
        blackPanel.color = new Color(0, 0, 0, 0);
        whitePanel.color = new Color(1, 1, 1, 1);
        splashSprite.enabled = false;
        dialogueCanvasGroup.alpha = 1;
        yield return StartCoroutine(Auto.AlphaTo(whitePanel, 0, 0.5f));
        storyteller.StartStory(introStory);
    }

    /// <summary>
    /// Waits 0.5 s for the celebrate animation, fades to black over 0.15 s, and then loads the next
    /// scene by name.
    /// </summary>
    IEnumerator TransitionOut() {
        carrot.Play("celebrate");
        yield return StartCoroutine(Auto.Wait(0.5f));
        yield return StartCoroutine(Auto.AlphaTo(blackPanel, 1, 0.15f));
        SceneManager.LoadScene("_NipplesTutorial");
    }

    void OnStarted() {
        inIntroDialogue = true;
    }

    void OnPassage(PassageNode passage) {
    }

    void OnChoice(PassageNode passage) {
    }

    void OnLine(string line) {
        dialogueText.text = string.Empty;

        if (revealCharactersRoutine != null) StopCoroutine(revealCharactersRoutine);
        revealCharactersRoutine = RevealCharacters(line);

        StartCoroutine(revealCharactersRoutine);

        if (lineCount > 0) {
            audioSource.PlayOneShot(poseClips[lineCount - 1]);
        }

        switch (lineCount) {
            case 0:
                break;
            case 1:
                carrot.Play("flexUp");
                break;
            case 2:
                carrot.Play("flexLeft");
                break;
            case 3:
                carrot.Play("flexDown");
                break;
            case 4:
                carrot.Play("flexRight");
                break;
        }

        ++lineCount;
    }

    void OnEnded() {
        StartCoroutine(TransitionOut());
    }

    IEnumerator RevealCharacters(string line) {
        int characterIndex = 0;
        float elapsed = 0;
        while (characterIndex < line.Length) {
            elapsed += Time.deltaTime;
            // One character is added per 0.0075 s elapsed, several per frame if needed. A 1/60 s
            // frame (about 0.0167 s) adds two characters and carries about 0.0017 s over.
            while (elapsed >= 0.0075f && characterIndex < line.Length) {
                elapsed -= 0.0075f;
                dialogueText.text += line[characterIndex];
                ++characterIndex;
            }
            yield return null;
        }
        yield return null;
    }
}
