/*
 * Shows a rating sprite with a flash each time a player-controlled Puppet scores, timing the
 * animation to the song's note lengths from MusicState. It subscribes in Start, which runs after
 * each Puppet's Awake has created OnScore.
 */
using UnityEngine;

public class UIScoreText : MonoBehaviour
{
    public Sprite[] scoreSprites;
    public SpriteRenderer scoreRenderer;
    public SpriteRenderer flashRenderer;

    private MusicState musicState;

    private void Awake()
    {
        scoreRenderer.sprite = null;
        flashRenderer.color = new Color(1f, 1f, 1f, 0f);
    }

    private void Start()
    {
        musicState = FindObjectOfType(typeof(MusicState)) as MusicState;

        Puppet[] puppets = FindObjectsOfType(typeof(Puppet)) as Puppet[];
        for (int i = 0; i < puppets.Length; ++i)
        {
            if (!puppets[i].isNPC)
            {
                puppets[i].OnScore.AddListener(OnScore);
            }
        }
    }
    
    private void OnScore(Score score)
    {
        // A new score restarts the animation; StopAllCoroutines also stops the fade and scale
        // tweens started from this component.
        StopAllCoroutines();

        // The Score value indexes the sprite array, so scoreSprites needs an entry for every value
        // up to Marvelous (5).
        scoreRenderer.sprite = scoreSprites[(int)score];
        StartCoroutine(AnimateScore());
    }

    private System.Collections.IEnumerator AnimateScore()
    {
        // The flash fades out and grows to 1.4× over a quarter, while the rating squashes and
        // stretches for a sixteenth each, holds for an eighth and then clears.
        flashRenderer.color = new Color(1f, 1f, 1f, 1f);
        flashRenderer.transform.localScale = Vector3.one;
        StartCoroutine(Auto.AlphaTo(flashRenderer, 0f, musicState.QuarterDelayInSeconds));
        StartCoroutine(Auto.ScaleTo(flashRenderer.transform, new Vector3(1.4f, 1.4f, 1.4f), musicState.QuarterDelayInSeconds));

        Vector3 scale = Vector3.one;
        scale.x = 1.2f;
        scale.y = 0.6f;
        scoreRenderer.transform.localScale = scale;

        yield return StartCoroutine(Auto.Wait(musicState.SixteenthDelayInSeconds));

        scale.x = 0.6f;
        scale.y = 1.2f;
        scoreRenderer.transform.localScale = scale;

        yield return StartCoroutine(Auto.Wait(musicState.SixteenthDelayInSeconds));

        scoreRenderer.transform.localScale = Vector3.one;

        yield return StartCoroutine(Auto.Wait(musicState.EighthDelayInSeconds));

        scoreRenderer.sprite = null;
    }
}
