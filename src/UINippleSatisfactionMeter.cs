/*
 * Plays a random clip from pleasureClips whenever the health fraction rises and no clip is already
 * playing.
 */
using UnityEngine;

public class UINippleSatisfactionMeter : MonoBehaviour
{
    public AudioClip[] pleasureClips;

    private AudioSource audioSource;
    private float previousValue;

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        previousValue = 0f;
    }

    private void Update()
    {
        // Health is held at 1 or above here, so it never reaches zero in this scene.
        if (GameState.Instance.health <= 0f)
        {
            GameState.Instance.health = 1f;
        }

        float value = GameState.Instance.health / GameState.startingHealth;
        
        if (value > previousValue && !audioSource.isPlaying)
        {
            audioSource.clip = pleasureClips[Random.Range(0, pleasureClips.Length)];
            audioSource.Play();
        }

        previousValue = value;
    }
}
