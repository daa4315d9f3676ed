/*
 * Counts down a timed activity screen and fills a radial image with the remaining fraction. At the
 * halfway point it switches from the first activity to the second, and it loads the pre-battle
 * scene when time runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIFluffTimer : MonoBehaviour
{
    public Image radialImage;
    public GameObject[] activities;

    private float startingTime;
    private float remainingTime;

    private AudioSource audioSource;

    private void Awake()
    {
        // Higher levels get less time: level 0 gives 20 s, level 1 gives 10 s and level 3 gives 5
        // s.
        startingTime = 20f / (GameState.Instance.level + 1f);
        remainingTime = startingTime;

        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        for (int i=0; i<activities.Length; ++i)
        {
            if (i == 0)
            {
                activities[i].SetActive(true);
            }
            else
            {
                activities[i].SetActive(false);
            }
        }

        audioSource.Play();
    }

    private void Update()
    {
        remainingTime -= Time.deltaTime;
        float remains = Mathf.Clamp01(remainingTime / startingTime);
        radialImage.fillAmount = remains;

        // Checking that the second activity is still inactive makes the swap and its sound happen
        // only once.
        if (remains <= 0.5f && !activities[1].activeInHierarchy)
        {
            audioSource.Play();
            activities[0].SetActive(false);
            activities[1].SetActive(true);
        }

        if (remains <= 0f)
        {
            SceneManager.LoadScene("_PreBodyBattle");
        }
    }
}
