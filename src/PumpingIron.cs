/// <summary>
/// Rewards presses timed to an animation. While the animator is on "pumpIdle", a Submit or left
/// click plays the particle and sound and starts "pump" with "pumpIdle" queued after it. That press
/// adds health, and each idle frame without a press drains it. Presses during "pump" do nothing, so
/// at most one counts per cycle.
/// </summary>
public class PumpingIron : UnityEngine.MonoBehaviour
{
	public UnityEngine.UI.Text label;
	public UnityEngine.ParticleSystem pfx;

	[System.NonSerialized]
	public float pleasureRate = 150f;
	[System.NonSerialized]
	public float displeasureRate = 2f;

	SpriteAnimator spriteAnimator;
	UnityEngine.AudioSource audioSource;

	private void Awake()
	{
		spriteAnimator = GetComponent<SpriteAnimator>();
		audioSource = GetComponent<UnityEngine.AudioSource>();
	}

	private void OnEnable()
	{
		// The delay and label loop restart each time the component is enabled, because disabling
		// it stops its coroutines.
		StartCoroutine(StartPumping());
	}

	// Update is called once per frame
	void Update()
	{
		if (spriteAnimator.CurrentAnimation.Name == "pumpIdle")
		{
			if (PlayerActions.Instance.Submit.WasPressed || UnityEngine.Input.GetMouseButtonDown(0))
			{
				pfx.Play();
				audioSource.PlayOneShot(audioSource.clip);

				spriteAnimator.Play("pump");
				spriteAnimator.Queue("pumpIdle");

				GameState.Instance.health += pleasureRate * UnityEngine.Time.deltaTime;
			}
			else
			{
				pfx.Stop();

				GameState.Instance.health -= displeasureRate * UnityEngine.Time.deltaTime;
			}
		}

		// The clamp runs every frame, including while "pump" is playing.
		GameState.Instance.health = UnityEngine.Mathf.Clamp(GameState.Instance.health, 0f, GameState.startingHealth);
	}

	System.Collections.IEnumerator StartPumping()
	{
		yield return StartCoroutine(Auto.Wait(0.1f));
		yield return StartCoroutine(AnimateLabel());
	}

	System.Collections.IEnumerator AnimateLabel()
	{
		// The loop goes 40 ms wide, 40 ms tall, then 1 s at normal scale, and repeats until
		// disabled.
		while (true)
		{
			UnityEngine.Vector3 labelScale = UnityEngine.Vector3.one;

			labelScale.x = 1.2f;
			labelScale.y = 0.6f;

			label.transform.localScale = labelScale;
			yield return StartCoroutine(Auto.Wait(40f / 1000f));

			labelScale.x = 0.6f;
			labelScale.y = 1.2f;

			label.transform.localScale = labelScale;
			yield return StartCoroutine(Auto.Wait(40f / 1000f));

			label.transform.localScale = UnityEngine.Vector3.one;
			yield return StartCoroutine(Auto.Wait(1f));
		}
	}
}
