using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Plays the game's sounds and music, each an AudioSource set on this object in the scene. Sounds,
/// and music apart, stay silent while switched off in the options (PlayerData holds the saved choice).
/// </summary>
public class SoundManager : Singleton<SoundManager> {

	//Player
	public AudioSource JumpSound;
	public AudioSource DoubleJumpSound;
	public AudioSource LandSound;
	public AudioSource FootSteps;
	public AudioSource DashSound;
	public AudioSource FartSound;
	public AudioSource HitSound;
	public AudioSource HarvestSound;
	public AudioSource ShootSound;

	//Game
	public AudioSource BulletSound;
	public AudioSource MakeComboSound;
	public AudioSource LockCombo;
	public AudioSource Coins;
	public AudioSource Points;
	public AudioSource ScorePoints;
	public AudioSource TimerSound;
	public AudioSource TimerSoundEnd;

	//Menus
	public AudioSource selectSound;
	public AudioSource confirmSound;
	public AudioSource backSound;
	public AudioSource denySound;

	//Music: the winners' jingles, menu and level music
	public AudioSource FMJingle;
	public AudioSource DTJingle;
	public AudioSource GKJingle;
	public AudioSource MAJingle;
	public AudioSource MenuMusic;
	public AudioSource LevelMusic;

	private bool soundOn = true;
	private bool musicOn = true;
	private List<AudioSource> sources = new List<AudioSource>();
	// Music stopped, or asked for, while music is off: played when it is switched back on.
	private List<AudioSource> waitingMusic = new List<AudioSource>();

	void Awake () {
		soundOn = PlayerData.soundOnOffValue;
		musicOn = PlayerData.musicOnOffValue;

		// A source left unset (a scene without a SoundManager gets a bare one) becomes a blank placeholder.
		foreach (FieldInfo field in GetType().GetFields()) {
			if (field.FieldType != typeof(AudioSource))
				continue;
			AudioSource source = (AudioSource)field.GetValue(this);
			if (source == null) {
				source = gameObject.AddComponent<AudioSource>();
				source.clip = new AudioClip();
				source.clip.name = field.Name;
				source.clip.length = 1f;
				source.loop = field.Name == "MenuMusic" || field.Name == "LevelMusic";
				field.SetValue(this, source);
			}
			sources.Add(source);
		}
	}

	void Start () {
		// Music that plays on awake is stopped while music is off.
		if (!musicOn)
			ToggleMusic(false);
	}

	bool IsMusic (AudioSource source) {
		return source == MenuMusic || source == LevelMusic || source == FMJingle || source == DTJingle || source == GKJingle || source == MAJingle;
	}

	/// <summary>
	/// Plays the source unless its kind is switched off. With restart false (callers ask every frame
	/// while an action lasts) a source already playing is left alone; with restart true it starts
	/// over, for sounds that repeat quickly.
	/// </summary>
	public void StartSound (AudioSource source, bool restart = false) {
		if (IsMusic(source)) {
			if (!musicOn) {
				if (!waitingMusic.Contains(source))
					waitingMusic.Add(source);
				return;
			}
		} else if (!soundOn) {
			return;
		}

		if (source.isPlaying && !restart)
			return;
		source.Play();
	}

	public void StopSound (AudioSource source) {
		waitingMusic.Remove(source);
		source.Stop();
	}

	/// <summary>
	/// Off stops the music playing; on plays again the music stopped or asked for meanwhile.
	/// </summary>
	public void ToggleMusic (bool on) {
		musicOn = on;
		if (on) {
			List<AudioSource> music = new List<AudioSource>(waitingMusic);
			waitingMusic.Clear();
			foreach (AudioSource source in music)
				StartSound(source);
			return;
		}

		foreach (AudioSource source in sources) {
			if (IsMusic(source) && source.isPlaying) {
				source.Stop();
				if (!waitingMusic.Contains(source))
					waitingMusic.Add(source);
			}
		}
	}

	public void ToggleAllSounds (bool on) {
		soundOn = on;
		if (on)
			return;

		foreach (AudioSource source in sources) {
			if (!IsMusic(source))
				source.Stop();
		}
	}
}
