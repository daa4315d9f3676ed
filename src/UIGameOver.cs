/*
 * Keeps a game-over panel invisible until OnGameOver fades it fully in over one second.
 */
using UnityEngine;

public class UIGameOver : MonoBehaviour
{
    private CanvasGroup canvasGroup;

    private void Awake()
	{
        canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
	}

	public void OnGameOver()
    {
        StartCoroutine(Auto.AlphaTo(canvasGroup, 1.0f, 1.0f));
    }
}
