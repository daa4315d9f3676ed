/*
 * Builds the _Main scene. One MusicState holds a SongData per level, plus the lead and player
 * puppets, their two cameras and the turn and applause clips. A UI object carries the fade, score
 * display, song-event label, mirror icon, beat-time label, beat lights and game-over panel. Each
 * song is a Koreography with fixed tempo and a list of event assets made by the small helpers
 * below.
 */
using SonicBloom.Koreo;
using SonicBloom.Koreo.Players;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The rhythm battle: the music state with a song for each level, the lead and the player,
	/// their cameras and the battle UI. Patterns are written one letter a slot: U, D, L, R, S
	/// (Special) and . (a rest).
	/// </summary>
	static void Battle()
	{
		Bootstrap();

		// Made before the beat lights, which read its song in their Start.
		GameObject music = new GameObject("MusicState");
		music.AddComponent<AudioSource>();
		music.AddComponent<SimpleMusicPlayer>();
		MusicState musicState = music.AddComponent<MusicState>();
		// The array index is the level, Level0 to Level2 in order, and every song ends with a
		// SongCompleteEvent. Level1 turns mirroring on for one pattern and off again, then speeds
		// up to 1.25. Level2 speeds up to 1.5 after two patterns.
		musicState.songDataLevels = new SongData[]
		{
			BattleSong("Level0", BattlePattern("U.D.L..R"), BattlePattern(".R.L.U.D"), BattlePattern("L.R.UUD."),
				ScriptableObject.CreateInstance<SongCompleteEvent>()),
			BattleSong("Level1", BattlePattern("U.D.L.R."), BattleMirror(true), BattlePattern("L.U.R.D."), BattlePattern("UU..DD.."),
				BattleMirror(false), BattleSpeed(1.25f), BattlePattern("R.L.D.UU"), ScriptableObject.CreateInstance<SongCompleteEvent>()),
			BattleSong("Level2", BattlePattern("S.U.D.LR"), BattlePattern(".UDLR.S."), BattleSpeed(1.5f), BattlePattern("UDLRS..."),
				BattlePattern("S.LR.UDS"), ScriptableObject.CreateInstance<SongCompleteEvent>())
		};
		// The lead is the NPC, and the player is the one puppet in the array.
		musicState.puppetMaster = BattlePuppet("Lead", true);
		musicState.puppets = new Puppet[] { BattlePuppet("Player", false) };
		musicState.puppetMasterCamera = MainCamera("LeadCamera");
		musicState.puppetCamera = MainCamera("PlayerCamera");
		musicState.puppetMastersTurnClip = Art.Clip("leadsTurn", 1f);
		musicState.puppetsTurnClip = Art.Clip("playersTurn", 1f);
		musicState.applause = Art.Clip("applause", 3f);

		GameObject ui = new GameObject("UI");
		musicState.fade = Fade(ui);

		UIScoreText scoreText = Child("ScoreText", ui.transform).AddComponent<UIScoreText>();
		// Six sprites, where index i is named after (Score)i, so the array lines up with Score
		// values 0 to 5.
		scoreText.scoreSprites = new Sprite[6];
		for (int i = 0; i < scoreText.scoreSprites.Length; i++)
		{
			scoreText.scoreSprites[i] = Art.Sprite(((Score)i).ToString());
		}
		scoreText.scoreRenderer = Child("Score", scoreText.transform).AddComponent<SpriteRenderer>();
		scoreText.flashRenderer = Child("Flash", scoreText.transform).AddComponent<SpriteRenderer>();

		GameObject songEvent = Child("SongEvent", ui.transform);
		songEvent.AddComponent<UISongEvent>();
		Label("Label", songEvent.transform, string.Empty);

		GameObject mirrorIcon = Child("MirrorIcon", ui.transform);
		mirrorIcon.AddComponent<SpriteRenderer>().sprite = Art.Sprite("mirror");
		mirrorIcon.AddComponent<UIMirrorIcon>();

		// The beat-time label is given the Level0 koreography here.
		Label("BeatTime", ui.transform, string.Empty).gameObject.AddComponent<UIBeatTime>().koreography = musicState.songDataLevels[0].koreography;

		string[] lights = { "EvensLight", "OddsLight", "FadingLight", "RotatingLight" };
		for (int i = 0; i < lights.Length; i++)
		{
			GameObject light = Child(lights[i], ui.transform);
			light.AddComponent<SpriteRenderer>().sprite = Art.Sprite("light");
			BeatLight beatLight = light.AddComponent<BeatLight>();
			// Each light turns on exactly one of its four modes, picked by its index in lights.
			beatLight.flashingOnEvens = i == 0;
			beatLight.flashingOnOdds = i == 1;
			beatLight.fading = i == 2;
			beatLight.rotating = i == 3;
		}

		GameObject gameOver = Child("GameOver", ui.transform);
		gameOver.AddComponent<CanvasGroup>();
		// UIGameOver shares its object with the CanvasGroup added just above, and it is reached
		// through MusicState's OnGameOver event.
		musicState.OnGameOver.AddListener(gameOver.AddComponent<UIGameOver>().OnGameOver);
	}

	/// <summary>
	/// A song of 120 beats a minute in 4/4 on a silent clip of a minute, in two tempo sections
	/// (the game reads the second).
	/// </summary>
	static SongData BattleSong(string name, params SongEvent[] songEvents)
	{
		Koreography koreography = ScriptableObject.CreateInstance<Koreography>();
		koreography.name = name;
		koreography.sourceClip = Art.Clip(name, 60f);
		for (int i = 0; i < 2; i++)
		{
			TempoSectionDef section = new TempoSectionDef();
			// At 44100 samples a second, 22050 samples a beat is half a second a beat, or 120
			// beats a minute. The 60-second clip therefore holds 120 beats, which is 30 measures
			// of four.
			section.SamplesPerBeat = Art.SampleRate / 2;
			section.BeatsPerMeasure = 4;
			koreography.tempoSections.Add(section);
		}
		SongData song = ScriptableObject.CreateInstance<SongData>();
		song.name = name;
		song.koreography = koreography;
		song.songEvents = songEvents;
		return song;
	}

	static PatternEvent BattlePattern(string poses)
	{
		PatternEvent pattern = ScriptableObject.CreateInstance<PatternEvent>();
		for (int i = 0; i < poses.Length; i++)
		{
			// The '.' maps to Pose 0, and U, D, L, R and S map to 1 to 5 by their place in the
			// string. Each letter fills the slot at its own index.
			pattern.poses[i] = (Pose)".UDLRS".IndexOf(poses[i]);
		}
		return pattern;
	}

	static MirrorEvent BattleMirror(bool mirror)
	{
		MirrorEvent mirrorEvent = ScriptableObject.CreateInstance<MirrorEvent>();
		mirrorEvent.mirror = mirror;
		return mirrorEvent;
	}

	static SpeedEvent BattleSpeed(float speed)
	{
		SpeedEvent speedEvent = ScriptableObject.CreateInstance<SpeedEvent>();
		speedEvent.speed = speed;
		return speedEvent;
	}

	/// <summary>
	/// A puppet with its animations and a cue for each pose.
	/// </summary>
	static Puppet BattlePuppet(string name, bool isNPC)
	{
		GameObject gameObject = new GameObject(name);
		Puppet puppet = gameObject.AddComponent<Puppet>();
		puppet.isNPC = isNPC;
		// Clip order matters here: idle comes first, so it loops and plays on awake, while the
		// rest play once.
		Art.Animator(gameObject, "idle", "flexUp", "flexDown", "flexLeft", "flexRight", "juice", "lose", "celebrate");
		puppet.poseCues = new Puppet.PoseCue[5];
		for (int i = 0; i < puppet.poseCues.Length; i++)
		{
			puppet.poseCues[i] = new Puppet.PoseCue();
			// Cues cover poses 1 to 5 and skip 0, the rest letter. Each cue gets a half-second
			// clip named from the puppet's name and the pose.
			puppet.poseCues[i].pose = (Pose)(i + 1);
			puppet.poseCues[i].clip = Art.Clip(name + puppet.poseCues[i].pose, 0.5f);
		}
		return puppet;
	}
}
