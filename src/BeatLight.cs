/// <summary>
/// Drives a sprite from the Koreographer playback position and the scene's MusicState. It can fade
/// the sprite's alpha across each beat, or show it only on even or only on odd quarters, and it can
/// also swing the object across ±maxRotation, one sweep per quarter. Awake caches the renderer and
/// picks the first swing direction from the starting z angle. Start finds the MusicState and takes
/// tempo section index 1, so Update relies on both having run.
/// </summary>
public class BeatLight : UnityEngine.MonoBehaviour
{
	public bool fading = false;
	public bool flashingOnEvens = true;
	public bool flashingOnOdds = false;

	public bool rotating = false;
	[UnityEngine.Range(0f, 20f)]
	public float maxRotation = 20f;

	SonicBloom.Koreo.TempoSectionDef tempoSection;
	MusicState musicState;
	UnityEngine.SpriteRenderer spriteRenderer;

	float elapsedRotationTime = 0f;
	int rotationDirection = 1;

	private void Awake()
	{
		spriteRenderer = GetComponentInChildren<UnityEngine.SpriteRenderer>();

		if (rotating)
		{
			// Get our angle from InspectorValues
			if (transform.localEulerAngles.z > 0f && transform.localEulerAngles.z < 180f)
			{
				// A starting z strictly between 0 and 180 degrees makes the first sweep run from
				// +maxRotation to -maxRotation instead of the reverse.
				rotationDirection = -1;
			}
		}
	}

	private void Start()
	{
		musicState = (UnityEngine.Object.FindObjectOfType(typeof(MusicState)) as MusicState);
		tempoSection = musicState.SongData.koreography.GetTempoSectionAtIndex(1);
	}

	void Update()
	{
		int time = SonicBloom.Koreo.Koreographer.GetSampleTime();
		float beat = tempoSection.GetBeatTimeFromSampleTime(time, 1);

		if (fading)
		{
			// Alpha quarter by quarter
			UnityEngine.Color c = spriteRenderer.color;
			// Alpha is one minus the fractional beat: at beat 3.25 it is 0.75, it nears 0 just
			// before beat 4, then jumps back to 1.
			c.a = 1f - (beat - UnityEngine.Mathf.FloorToInt(beat));
			spriteRenderer.color = c;
		}
		else if (flashingOnEvens)
		{
			// The modes are checked in order, so fading overrides both flashing flags and even
			// overrides odd; quarter is MusicState's 0–3 count.
			spriteRenderer.enabled = (musicState.CurrentSongTime.quarter % 2 == 0);
		}
		else if (flashingOnOdds)
		{
			spriteRenderer.enabled = (musicState.CurrentSongTime.quarter % 2 == 1);
		}

		// Lerp from side to side, maxRotation degs either side
		if (rotating)
		{
			elapsedRotationTime += UnityEngine.Time.deltaTime;

			// Each quarter we lerp from one side to the other, then back again
			while (elapsedRotationTime > musicState.QuarterDelayInSeconds)
			{
				// A frame longer than a quarter flips direction once per whole quarter: with 0.5 s
				// quarters, 1.1 s elapsed leaves 0.1 s after two flips.
				elapsedRotationTime -= musicState.QuarterDelayInSeconds;
				rotationDirection *= -1;
			}

			if (rotationDirection > 0)
			{
				// The lerp factor runs from 0 to 1 over one quarter, so the angle passes through 0
				// at the quarter's midpoint.
				float newRotation = UnityEngine.Mathf.LerpAngle(-maxRotation, maxRotation, elapsedRotationTime / musicState.QuarterDelayInSeconds);
				transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, newRotation);
			}
			else
			{
				float newRotation = UnityEngine.Mathf.LerpAngle(maxRotation, -maxRotation, elapsedRotationTime / musicState.QuarterDelayInSeconds);
				transform.localEulerAngles = new UnityEngine.Vector3(0f, 0f, newRotation);
			}
		}
	}
}
