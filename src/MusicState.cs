/// <summary>
/// Runs one level's rhythm loop. Start picks the SongData for GameState.Instance.level, clamped to
/// the last entry, loads its koreography, and hands the first pattern to the puppet master. Each
/// Update turns Koreographer's sample time into measure, quarter, eighth and seconds, and OnEighth
/// walks through songData.songEvents as eighths change. Pattern events alternate between the puppet
/// master's turn and the puppets' turn, with cameras swapped by WaitToStartNextTurn, and health in
/// GameState is checked for game over after each puppets' turn. GetScoreForTargetTime and
/// MissedTime grade song times against the time cached in the last Update.
/// </summary>
public class MusicState : UnityEngine.MonoBehaviour
{
	[System.Serializable]
	public class SongEventType : UnityEngine.Events.UnityEvent<SongEvent>
	{ }

	public SongData[] songDataLevels;

	public Puppet puppetMaster;
	public Puppet[] puppets;

	public UIFade fade;

	public UnityEngine.Camera puppetMasterCamera;
	public UnityEngine.Camera puppetCamera;

	public UnityEngine.AudioClip puppetMastersTurnClip;
	public UnityEngine.AudioClip puppetsTurnClip;
	public UnityEngine.AudioClip applause;

	public SongEventType OnSongEvent;
	public UnityEngine.Events.UnityEvent OnGameOver;

	// Parameters
	public const float Marvelous = (1f / 60f);
	/// <summary>
	/// These are windows in seconds on either side of the target; for example 2/60 is about 33 ms,
	/// and GetScore widens each one by half the last frame's length.
	/// </summary>
	public const float Perfect = (2f / 60f);
	public const float Great = (4f / 60f);
	public const float Good = (6f / 60f);
	public const float Boo = (8f / 60f);

	// Assets
	SongData songData;
	SongEvent currentEvent;
	/// <summary>
	/// This is the index of the next event to hand out, not of currentEvent.
	/// </summary>
	int currentEventIndex = 0;

	SonicBloom.Koreo.Players.SimpleMusicPlayer musicPlayer;
	UnityEngine.AudioSource audioSource;

	// Cached data
	SonicBloom.Koreo.TempoSectionDef tempoSection;
	/// <summary>
	/// Quarter is kept in the range 0–3 and eighth in the range 0–7; measure is unwrapped.
	/// </summary>
	SongTime currentSongTime;
	/// <summary>
	/// Only GetScore reads this, to measure the last frame's length.
	/// </summary>
	float previousTimeInSeconds;
	float currentTimeInSeconds;

	/// <summary>
	/// When true, the puppet master plays the current pattern; when false, the puppets play it.
	/// </summary>
	bool puppetMastersTurn = true;

	public float FrameRate
	{
		// One frame per quarter, so 2 quarters per second gives 2.
		get { return 1f / QuarterDelayInSeconds; }
	}

	public float BeatsPerSecond
	{
		// For example, 44100 Hz over 22050 samples per beat gives 2 beats per second and a 0.5 s
		// quarter. This reads tempoSection, so it needs Start to have run first.
		get { return (float)SonicBloom.Koreo.Koreographer.GetSampleRate() / (float)tempoSection.SamplesPerBeat; }
	}

	public float QuarterDelayInSeconds
	{
		get { return 1f / BeatsPerSecond; }
	}

	public float EighthDelayInSeconds
	{
		get { return QuarterDelayInSeconds / 2f; }
	}

	public float TripletDelayInSeconds
	{
		get { return QuarterDelayInSeconds / 3f; }
	}

	public float SixteenthDelayInSeconds
	{
		get { return QuarterDelayInSeconds / 4f; }
	}

	public SongData SongData
	{
		get { return songData; }
	}

	public SonicBloom.Koreo.Players.SimpleMusicPlayer MusicPlayer
	{
		get { return musicPlayer; }
	}

	public UnityEngine.AudioSource AudioSource
	{
		get { return audioSource; }
	}

	public SongTime CurrentSongTime
	{
		get { return currentSongTime; }
	}

	public float CurrentTimeInSeconds
	{
		get { return currentTimeInSeconds; }
	}

	public bool Mirroring
	{
		get; private set;
	}

	public bool GameOver
	{
		get; private set;
	}

	//===============================

	private void Awake()
	{
		musicPlayer = GetComponent<SonicBloom.Koreo.Players.SimpleMusicPlayer>();
		audioSource = musicPlayer.GetComponent<UnityEngine.AudioSource>();

		// Because the start is all zeros, reaching measure 0, quarter 0, eighth 0 is not seen as a
		// change and fires no handler.
		currentSongTime = default(SongTime);
		previousTimeInSeconds = 0f;
		currentTimeInSeconds = 0f;

		currentEventIndex = 0;

		GameOver = false;
	}

	// Use this for initialization
	void Start()
	{
		// For example, 3 levels with level 5 stored plays index 2 and writes 2 back.
		if (GameState.Instance.level >= songDataLevels.Length)
		{
			GameState.Instance.level = songDataLevels.Length - 1;
		}
		UnityEngine.Debug.Log("Playing Level: " + GameState.Instance.level);

		songData = songDataLevels[GameState.Instance.level];
		// All timing in this class uses the second tempo section, index 1.
		tempoSection = songData.koreography.GetTempoSectionAtIndex(1);

		musicPlayer.LoadSong(songData.koreography, 0, false);
		// The first event is timed from the song's starting measure, eighth 0.
		SetNextSongEventForTime(new SongTime(songData.startingMeasure, 0, 0));

		// The puppet camera shows first; OnMeasure switches to the master's camera one measure
		// before startingMeasure.
		puppetMasterCamera.enabled = false;
		puppetCamera.enabled = true;

		puppetMaster.OnGameStart(this);

		for (int i = 0; i < puppets.Length; i++)
		{
			puppets[i].OnGameStart(this);
		}

		// Only a pattern is handed out here; other event kinds act when OnEighth reaches their
		// startTime.
		if (currentEvent is PatternEvent)
		{
			puppetMaster.OnTurnStart(currentEvent);
		}

		musicPlayer.Play();
		audioSource.PlayOneShot(applause);
	}

	// Update is called once per frame
	void Update()
	{
		// Once GameOver is set, the song position freezes, so no more handlers fire, while started
		// coroutines keep running.
		if (GameOver)
		{
			return;
		}

		int time = SonicBloom.Koreo.Koreographer.GetSampleTime();
		float measure = tempoSection.GetMeasureTimeFromSampleTime(time);
		float beat = tempoSection.GetBeatTimeFromSampleTime(time, 1);
		float eighth = tempoSection.GetBeatTimeFromSampleTime(time, 2);

		previousTimeInSeconds = currentTimeInSeconds;
		// Seconds are counted from the section's StartSample: sample 88200 with a start of 0 at
		// 44100 Hz gives 2 s.
		currentTimeInSeconds = (float)(time - tempoSection.StartSample) / (float)SonicBloom.Koreo.Koreographer.GetSampleRate();

		bool bMeasureTimeChanged = false;
		bool bQuarterTimeChanged = false;
		bool bEighthTimeChanged = false;

		// Check if time has changed
		if (currentSongTime.measure != UnityEngine.Mathf.FloorToInt(measure))
		{
			currentSongTime.measure = UnityEngine.Mathf.FloorToInt(measure);
			bMeasureTimeChanged = true;
		}

		if (currentSongTime.quarter != UnityEngine.Mathf.FloorToInt(beat) % 4)
		{
			currentSongTime.quarter = UnityEngine.Mathf.FloorToInt(beat) % 4;
			bQuarterTimeChanged = true;
		}

		// Taking modulo 8 keeps the eighth's position within a four-beat measure.
		if (currentSongTime.eighth != UnityEngine.Mathf.FloorToInt(eighth) % 8)
		{
			currentSongTime.eighth = UnityEngine.Mathf.FloorToInt(eighth) % 8;
			bEighthTimeChanged = true;
		}

		// Fire delegates
		if (bMeasureTimeChanged)
		{
			// Handlers run in the order measure, quarter, eighth, so OnEighth sees any camera
			// change OnMeasure made in the same frame.
			OnMeasure(currentSongTime);
		}

		if (bQuarterTimeChanged)
		{
			OnQuarter(currentSongTime);
		}

		if (bEighthTimeChanged)
		{
			OnEighth(currentSongTime);
		}
	}

	void OnMeasure(SongTime time)
	{
		// This gives a one-measure lead-in on the master's camera before events begin.
		if (time.measure == (songData.startingMeasure - 1))
		{
			puppetMasterCamera.enabled = true;
			puppetCamera.enabled = false;
		}
	}

	void OnQuarter(SongTime time)
	{
		// Not needed
	}

	void OnEighth(SongTime time)
	{
		// No events run before the starting measure.
		if (time.measure < songData.startingMeasure)
		{
			return;
		}

		// In an eighth where the event ends, the puppets get no OnEighth call.
		if (currentEvent != null && currentEvent.endTime == time)
		{
			// The next start always lands on an even eighth: eighth 2 plus 4 gives 6, and eighth 5
			// plus 3 gives 8.
			SongTime endOffset = new SongTime(0, 0, 4);
			if (time.eighth % 2 == 1)
			{
				endOffset = new SongTime(0, 0, 3);
			}

			if (currentEvent is PatternEvent)
			{
				// Check for game over
				if (puppetMastersTurn)
				{
					puppetMaster.OnTurnEnd();
					// The same pattern is retimed after endOffset, so the puppets repeat what the
					// master just played.
					currentEvent.InitializeTimeData(time + endOffset);
				}
				else
				{
					for (int i = 0; i < puppets.Length; i++)
					{
						puppets[i].OnTurnEnd();
					}

					// Game over is checked only here, after a puppets' turn.
					GameOver = IsEveryoneDead();

					if (GameOver)
					{
						// Clearing the event stops any later start or end match in OnEighth.
						currentEvent = null;
						StartCoroutine(AnimateGameOver());
					}
					else
					{
						SetNextSongEventForTime(time + endOffset);
					}
				}

				// The turn does not flip when the newly loaded event is a song-complete event.
				if (!GameOver && !(currentEvent is SongCompleteEvent))
				{
					puppetMastersTurn = !puppetMastersTurn;

					// This is half of endOffset, so the handoff and camera swap come one quarter
					// before the pattern starts: eighth 2 waits to 4 and starts at 6.
					SongTime waitOffset = new SongTime(0, 0, 2);

					if (time.eighth % 2 == 1)
					{
						waitOffset = new SongTime(0, 0, 1);
					}

					StartCoroutine(WaitToStartNextTurn(time + waitOffset));
				}
			}
			else
			{
				// After a non-pattern event ends, the next event of any kind goes straight to the
				// master and the turn resets to him.
				SetNextSongEventForTime(time + endOffset);

				puppetMastersTurn = true;
				puppetMaster.OnTurnStart(currentEvent);
			}
		}
		else
		{
			if (currentEvent != null && currentEvent.startTime == time)
			{
				if (currentEvent is MirrorEvent)
				{
					// Mirroring keeps this value until another MirrorEvent starts.
					Mirroring = (currentEvent as MirrorEvent).mirror;
				}
				else if (currentEvent is SpeedEvent)
				{
					// The event's speed and the length of two quarters are passed to Auto.PitchTo
					// for the music source.
					StartCoroutine(Auto.PitchTo(AudioSource, (currentEvent as SpeedEvent).speed, QuarterDelayInSeconds * 2f));
				}
				else if (currentEvent is SongCompleteEvent)
				{
					// Setting GameOver freezes Update, so no event after this one is reached.
					GameOver = true;
					StartCoroutine(AnimateSongComplete());
				}

				// Listeners get every event at its start, patterns included.
				OnSongEvent.Invoke(currentEvent);
			}

			// Every eighth without an event end is forwarded to each performer.
			puppetMaster.OnEighth(time);

			for (int i = 0; i < puppets.Length; i++)
			{
				puppets[i].OnEighth(time);
			}
		}
	}

	public bool IsEveryoneDead()
	{
		// Health is the single shared value in GameState; zero or below counts as dead.
		return GameState.Instance.health <= 0f;
	}

	public bool MissedTime(SongTime time)
	{
		float inputSeconds = GetTimeInSeconds(time);

		// A time counts as missed only once it has passed and is outside every window: a target at
		// 4.0 s with now at 4.2 s and 60 fps frames lies beyond Boo plus half a frame (about 0.142
		// s).
		return (inputSeconds < currentTimeInSeconds && GetScore(inputSeconds, currentTimeInSeconds) == Score.Miss);
	}

	public float GetTimeInSeconds(SongTime time)
	{
		// Both parts are in samples; the division by sample rate below turns them into seconds.
		// With 22050 samples per beat, 4 beats and 44100 Hz, measure 2 eighth 3 is
		// (176400 + 33075) / 44100 ≈ 4.75 s.
		float measureSamples = (float)time.measure * (float)tempoSection.SamplesPerBeat * (float)tempoSection.BeatsPerMeasure;
		// time.quarter is not read; the eighth count alone places the time within the measure.
		float eighthSamples = (float)time.eighth * ((float)tempoSection.SamplesPerBeat / 2f);

		return (measureSamples + eighthSamples) / (float)SonicBloom.Koreo.Koreographer.GetSampleRate();
	}

	public Score GetScoreForTargetTime(SongTime targetTime)
	{
		float targetTimeInSeconds = GetTimeInSeconds(targetTime);
		// The hit time is the current frame's time, not the moment of the input.
		return GetScore(currentTimeInSeconds, targetTimeInSeconds);
	}

	Score GetScore(float hitTimeInSeconds, float targetTimeInSeconds)
	{
		// At 60 fps half a frame is about 0.0083 s, so the Marvelous window becomes about 0.025 s.
		float halfWindow = UnityEngine.Mathf.Abs((currentTimeInSeconds - previousTimeInSeconds) / 2f);

		// Windows are tested from narrowest to widest, so the best grade that fits wins; anything
		// wider than Boo is Miss.
		if (Calculator.WithinRange(hitTimeInSeconds, targetTimeInSeconds, Marvelous + halfWindow))
		{
			return Score.Marvelous;
		}
		else if (Calculator.WithinRange(hitTimeInSeconds, targetTimeInSeconds, Perfect + halfWindow))
		{
			return Score.Perfect;
		}
		else if (Calculator.WithinRange(hitTimeInSeconds, targetTimeInSeconds, Great + halfWindow))
		{
			return Score.Great;
		}
		else if (Calculator.WithinRange(hitTimeInSeconds, targetTimeInSeconds, Good + halfWindow))
		{
			return Score.Good;
		}
		else if (Calculator.WithinRange(hitTimeInSeconds, targetTimeInSeconds, Boo + halfWindow))
		{
			return Score.Boo;
		}

		return Score.Miss;
	}

	void SetNextSongEventForTime(SongTime time)
	{
		// After the last event the list starts again from index 0. An empty list falls through to
		// the null branch and the warning.
		if (currentEventIndex >= songData.songEvents.Length)
		{
			currentEventIndex = 0;
		}

		if (currentEventIndex < songData.songEvents.Length)
		{
			currentEvent = songData.songEvents[currentEventIndex];
			currentEventIndex++;

			// Event objects are reused when the list wraps, so each one is retimed every time it
			// is handed out.
			currentEvent.InitializeTimeData(time);
		}
		else
		{
			currentEvent = null;
			UnityEngine.Debug.LogWarning("Couldn't find any remaining pattern data. Current index: " + currentEventIndex);
		}
	}

	System.Collections.IEnumerator WaitToStartNextTurn(SongTime time)
	{
		// This polls once per frame until the song position reaches the handoff time.
		while (CurrentSongTime < time)
		{
			yield return null;
		}

		// Non-pattern events are not handed out here; they act at their own startTime.
		if (currentEvent is PatternEvent)
		{
			// Give the pattern to whoever's turn it is
			if (puppetMastersTurn)
			{
				puppetMaster.OnTurnStart(currentEvent);
			}
			else
			{
				for (int i = 0; i < puppets.Length; i++)
				{
					puppets[i].OnTurnStart(currentEvent);
				}
			}
		}

		SwapCameras();
	}

	void SwapCameras()
	{
		if (puppetMastersTurn)
		{
			puppetMasterCamera.enabled = true;
			puppetCamera.enabled = false;
		}
		else
		{
			puppetMasterCamera.enabled = false;
			puppetCamera.enabled = true;
		}

		// The cue follows the camera just enabled, so it announces whoever's turn it now is.
		if (puppetCamera.enabled)
		{
			audioSource.PlayOneShot(puppetsTurnClip);
		}
		else
		{
			audioSource.PlayOneShot(puppetMastersTurnClip);
		}
	}

	System.Collections.IEnumerator AnimateSongComplete()
	{
		audioSource.PlayOneShot(applause);

		puppetMasterCamera.enabled = false;
		puppetCamera.enabled = true;

		for (int i = 0; i < puppets.Length; i++)
		{
			puppets[i].OnSongComplete();
		}

		// The coroutine waits eight quarters. The volume change is not awaited, so it runs
		// alongside the fade.
		yield return StartCoroutine(Auto.Wait(QuarterDelayInSeconds * 8f));
		StartCoroutine(Auto.VolumeTo(audioSource, 0f, 1f));

		yield return StartCoroutine(fade.FadeToBlack(1f));

		// If the level runs past the last SongData, the next Start clamps it back.
		GameState.Instance.level += 1;
		UnityEngine.SceneManagement.SceneManager.LoadScene("_Nipples");
	}

	System.Collections.IEnumerator AnimateGameOver()
	{
		// The level resets to 0 only after the pitch change finishes; what follows is left to
		// OnGameOver listeners.
		yield return StartCoroutine(Auto.PitchTo(AudioSource, 0.5f, QuarterDelayInSeconds * 4f));
		GameState.Instance.level = 0;
		OnGameOver.Invoke();
	}
}
