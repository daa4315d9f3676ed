/*
 * Shows its sprite only while the scene's MusicState reports mirroring, checking every frame after
 * finding MusicState in Start.
 */
using UnityEngine;

public class UIMirrorIcon : MonoBehaviour
{
    private MusicState musicState;
    private SpriteRenderer spriteRenderer;

    private void Start()
    {
        musicState = FindObjectOfType(typeof(MusicState)) as MusicState;
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Update()
	{
        spriteRenderer.enabled = musicState.Mirroring;
    }
}
