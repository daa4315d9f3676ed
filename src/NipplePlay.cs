/// <summary>
/// Turns cursor contact with child HitCircles into shared health. A frame counts as a hit when the
/// cursor moves into a different circle, or when Submit or the left mouse button is pressed over
/// one. A hit raises satisfaction by pleasureRate per second, and any other frame lowers it by
/// displeasureRate. Satisfaction is clamped, and only its change each frame is added to GameState
/// health, which is clamped to 0–startingHealth. When a label is set, Start waits half a second and
/// then loops a squash-and-stretch on it.
/// </summary>
public class NipplePlay : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// With a starting health of 200 this is about 66.7.
	/// </summary>
	public const float MaxSatisfaction = GameState.startingHealth / 3f;

	public UnityEngine.Transform cursor;
	public UnityEngine.UI.Text label;
	public UnityEngine.ParticleSystem pfx;

	public float pleasureRate = 10f;
	public float displeasureRate = 1f;

	HitCircle[] hitCircles;
	HitCircle previousHit;
	float satisfaction;
	float previousSatisfaction;

	private void Awake()
	{
		hitCircles = GetComponentsInChildren<HitCircle>();

		satisfaction = 0f;
	}

	private System.Collections.IEnumerator Start()
	{
		if (label != null)
		{
			yield return StartCoroutine(StartPumping());
		}
	}

	void Update()
	{
		bool bHit = false;
		bool bNewHit = false;

		for (int i = 0; i < hitCircles.Length; i++)
		{
			if (IsPointInCircle(cursor.position, hitCircles[i].Centre, hitCircles[i].Radius))
			{
				bHit = true;

				// Resting on the same circle without pressing is not a new hit, so it drains like
				// a miss.
				if (hitCircles[i] != previousHit || PlayerActions.Instance.Submit.WasPressed || UnityEngine.Input.GetMouseButtonDown(0))
				{
					bNewHit = true;
					previousHit = hitCircles[i];
					// Only one at a time matters
					break;
				}
			}
		}

		if (!bHit)
		{
			// Clearing this lets a re-entry into the same circle count as new.
			previousHit = null;
		}

		previousSatisfaction = satisfaction;

		if (bNewHit)
		{
			if (!pfx.isPlaying)
			{
				pfx.Play();
			}

			satisfaction += pleasureRate * UnityEngine.Time.deltaTime;
		}
		else
		{
			pfx.Stop();
			satisfaction -= displeasureRate * UnityEngine.Time.deltaTime;
		}

		// At either clamp edge health stops moving: at 66.7, further hits add 0 to health.
		satisfaction = UnityEngine.Mathf.Clamp(satisfaction, 0f, MaxSatisfaction);

		// Add difference
		GameState.Instance.health += (satisfaction - previousSatisfaction);
		GameState.Instance.health = UnityEngine.Mathf.Clamp(GameState.Instance.health, 0f, GameState.startingHealth);
	}

	public static bool IsPointInCircle(UnityEngine.Vector2 point, UnityEngine.Vector2 centre, float radius)
	{
		// The test uses a strict less-than, so a point exactly on the rim misses; cursor.position
		// is narrowed to x and y.
		float distanceFromCentre = UnityEngine.Mathf.Sqrt(UnityEngine.Mathf.Pow(centre.x - point.x, 2f) + UnityEngine.Mathf.Pow(centre.y - point.y, 2f));
		return (distanceFromCentre < radius);
	}

	System.Collections.IEnumerator StartPumping()
	{
		yield return StartCoroutine(Auto.Wait(0.5f));
		yield return StartCoroutine(AnimateLabel());
	}

	System.Collections.IEnumerator AnimateLabel()
	{
		// This never ends on its own: 40 ms wide, 40 ms tall, then 1 s at normal scale, until the
		// object is disabled or destroyed.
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
