/*
 * Plays the pre-battle intro as one coroutine. After a short pause and a sound it shows SHOWTIME!,
 * slides each fighter in, names them with squash-and-stretch labels and slides them out. It then
 * fades to black and loads a scene picked by GameState.Instance.level. Each step waits for the one
 * before, except the carrot's exit.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIBodyBattleIntro : MonoBehaviour
{
	public Transform carrot;	
	public Transform boss;
	public Text vsLabel;
	public Text showtimeLabel;

	private UIFade fade;
	private AudioSource audioSource;

	private void Awake()
	{
		fade = GetComponent<UIFade>();
        audioSource = GetComponent<AudioSource>();
	}

	private IEnumerator Start()
	{
		yield return StartCoroutine(Auto.Wait(0.5f));

        audioSource.PlayOneShot(audioSource.clip);

        showtimeLabel.text = "SHOWTIME!";
		yield return StartCoroutine(AnimateLabel(showtimeLabel));

		yield return StartCoroutine(Auto.MoveTo(carrot, new Vector3(-4f, 0f, 0f), 0.3f, Ease.QuadOut));

		vsLabel.text = "CARROT";
		yield return StartCoroutine(AnimateLabel(vsLabel));

        // This move is not yielded, so the carrot slides out while the VS. label animates.
        StartCoroutine(Auto.MoveTo(carrot, new Vector3(-20f, 0f, 0f), 0.3f, Ease.QuadIn));

        vsLabel.text = "VS.";
		yield return StartCoroutine(AnimateLabel(vsLabel));


		yield return StartCoroutine(Auto.MoveTo(boss, new Vector3(2.5f, 0f, 0f), 0.3f, Ease.QuadOut));

		vsLabel.text = "MASTER CARROT";
		yield return StartCoroutine(AnimateLabel(vsLabel));

        yield return StartCoroutine(Auto.MoveTo(boss, new Vector3(20f, 0f, 0f), 0.3f, Ease.QuadIn));

		yield return StartCoroutine(fade.FadeToBlack(0.15f));
		// Level 0 and level 1 go to their tutorial scenes; any other level goes to the main scene.
		if (GameState.Instance.level == 0)
        {
			SceneManager.LoadScene("_BodyBattleTutorial1");
        }
        else if (GameState.Instance.level == 1)
        {
            SceneManager.LoadScene("_BodyBattleTutorial2");
        }
        else
        {
            SceneManager.LoadScene("_Main");
        }
	}

	/// <summary>
	/// Squashes the label wide and then tall for 0.04 s each, restores it, holds for a second and
	/// clears the text.
	/// </summary>
	private IEnumerator AnimateLabel(Text label)
	{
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

		yield return StartCoroutine(Auto.Wait(1f));
		label.text = string.Empty;
	}
}
