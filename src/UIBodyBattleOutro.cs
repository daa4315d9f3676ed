/*
 * Runs the post-battle dialogue. Awake wires up the Storyteller's events, and Start begins the
 * outro story after half a second. A coroutine types each line the story emits into the dialogue
 * text. Submit cuts the typing short and asks for the next line. When the story ends, the carrot
 * celebrates, the screen fades and the next scene loads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIBodyBattleOutro : MonoBehaviour
{
    public CanvasGroup dialogueCanvasGroup;
    public SpriteAnimator carrot;

    public Story outroStory;

    private Storyteller storyteller;
    private Text dialogueText;
    private UIFade fade;
    private int lineCount;

    /// <summary>
    /// Holds the typing coroutine for the current line so it can be stopped before another one
    /// starts.
    /// </summary>
    private IEnumerator revealCharactersRoutine;

    private void Awake()
    {
        // Startup storyteller.
        storyteller = GetComponent<Storyteller>();
        storyteller.OnStarted.AddListener(OnStarted);
        storyteller.OnPassage.AddListener(OnPassage);
        storyteller.OnLine.AddListener(OnLine);
        storyteller.OnChoice.AddListener(OnChoice);
        storyteller.OnEnded.AddListener(OnEnded);

        dialogueText = dialogueCanvasGroup.GetComponentInChildren<Text>();

        fade = GetComponent<UIFade>();
    }

    private IEnumerator Start()
    {
        yield return StartCoroutine(Auto.Wait(0.5f));

        storyteller.StartStory(outroStory);
    }

    private void Update()
    {
        if (PlayerActions.Instance.Submit.WasPressed)
        {
            // Submit stops any typing in progress before asking the Storyteller for the next line,
            // so the current line's remaining characters are never shown.
            if (revealCharactersRoutine != null)
            {
                StopCoroutine(revealCharactersRoutine);
                revealCharactersRoutine = null;
            }

            storyteller.NextLine();
        }
    }

    private IEnumerator TransitionOut()
    {
        carrot.Play("celebrate");
        yield return StartCoroutine(fade.FadeToBlack(0.25f));
        SceneManager.LoadScene("_Nipples");
    }

    private void OnStarted()
    {

    }

    private void OnPassage(PassageNode passage)
    {

    }

    private void OnChoice(PassageNode passage)
    {

    }

    private void OnLine(string line)
    {
        dialogueText.text = string.Empty;
        
        // Stopping the previous reveal keeps two coroutines from appending to the same text.
        if (revealCharactersRoutine != null)
        {
            StopCoroutine(revealCharactersRoutine);
        }
        revealCharactersRoutine = RevealCharacters(line);
        StartCoroutine(revealCharactersRoutine);

        lineCount++;
    }

    private void OnEnded()
    {
        StartCoroutine(TransitionOut());
    }

    private IEnumerator RevealCharacters(string line)
    {
        float timePerCharacter = 0.0075f;
        int characterIndex = 0;
        float elapsed = 0f;

        // Elapsed time is banked and spent at 0.0075 s per character: a 0.0167 s frame reveals two
        // characters and carries 0.0017 s to the next frame.
        while (characterIndex < line.Length)
        {
            elapsed += Time.deltaTime;
            while (elapsed >= timePerCharacter && characterIndex < line.Length)
            {
                elapsed -= timePerCharacter;

                dialogueText.text += line[characterIndex];
                ++characterIndex;
            }

            yield return null;
        }

        yield return null;
    }
}
