/*
 * Fades full-screen black or white panels in and out. On start it fades in from the chosen colour
 * over startingDuration. Other scripts run its fade coroutines through StartCoroutine and wait on
 * them. Escape returns to the title scene from any scene that contains this component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIFade : MonoBehaviour
{
	public enum ColourOption
	{
		Black,
		White
	}

	public Image whitePanel;
	public Image blackPanel;

	public ColourOption startingFade;
	public float startingDuration = 0.25f;

	private IEnumerator Start()
	{
		if (startingFade == ColourOption.Black)
		{
			yield return StartCoroutine(FadeFromBlack(startingDuration));
		}
		else
		{
			yield return StartCoroutine(FadeFromWhite(startingDuration));
		}
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{ 
			SceneManager.LoadScene("_Title");
		}
	}

	public IEnumerator FadeFromBlack(float duration = 1f)
	{
		// Each fade sets its starting alpha first, so it begins from fully opaque or fully clear
		// whatever state the panel was in.
		blackPanel.color = new Color(0f, 0f, 0f, 1f);
		yield return StartCoroutine(Auto.AlphaTo(blackPanel, 0f, duration));
	}

	public IEnumerator FadeToBlack(float duration = 1f)
	{
		blackPanel.color = new Color(0f, 0f, 0f, 0f);
		yield return StartCoroutine(Auto.AlphaTo(blackPanel, 1f, duration));
	}

	public IEnumerator FadeFromWhite(float duration = 1f)
	{
		whitePanel.color = new Color(1f, 1f, 1f, 1f);
		yield return StartCoroutine(Auto.AlphaTo(whitePanel, 0f, duration));
	}

	public IEnumerator FadeToWhite(float duration = 1f)
	{
		whitePanel.color = new Color(1f, 1f, 1f, 0f);
		yield return StartCoroutine(Auto.AlphaTo(whitePanel, 1f, duration));
	}
}
