/*
 * Singleton that plays music on one shared AudioSource and sound effects on short-lived prefab
 * copies. Clips are found by name in a cache filled at Awake from Resources/Audio, or else loaded
 * from its Music or Sounds folder and cached. Track changes fade the current music out over
 * MUSIC_FADE_TIME first. The playlistRunning flag is how a fade tells a running playlist loop to
 * stop. Volumes are clamped to 0–1 and saved in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    public static AudioManager Instance { get; private set; }

    public AudioSource musicSource;
    /// <summary>
    /// True while RunPlaylist loops; FadeMusic and CrossfadeMusic clear it so that coroutine exits.
    /// </summary>
    bool playlistRunning;

    public GameObject soundEffectPrefab;
	private const float MUSIC_FADE_TIME = 3f;
	Dictionary<string, AudioClip> cachedAudio = new Dictionary<string, AudioClip>();
	float musicVolume = 0.7f;
	float soundEffectVolume = 0.7f;

	const string MUSIC_VOLUME = "MusicVolume";
	const string SOUND_VOLUME = "SoundEffectVolume";

	#region Changing Audio On The Fly

	/// <summary>
	/// A null name fades out and stops the music; a named track crossfades if music is playing and
	/// otherwise starts at once.
	/// </summary>
	public static void PlayMusicTrack(string _trackName = null, bool _loop = false) {
		if(Instance == null || Instance.musicSource == null) {
			return;
		}

		if(_trackName == null) {
			Instance.StartCoroutine(Instance.FadeMusic());
			return;
		}

		AudioClip newMusic = LoadClip(_trackName, true);
		if(newMusic != null) {
			if(Instance.musicSource.isPlaying) {
				Instance.StartCoroutine(Instance.CrossfadeMusic(newMusic, _loop));
			} else {
				Instance.musicSource.loop = _loop;
				Instance.Play(newMusic);
			}
		} else {
			Debug.LogError("Track \"" + _trackName + "\" could not be found in Cache or Resources!");
		}
	}

	IEnumerator FadeMusic() {
		var timer = MUSIC_FADE_TIME;
		while(timer > 0) {
			timer -= Time.deltaTime;
			// Volume falls linearly to 0; e.g. with musicVolume 0.7, after 1.5 of the 3 seconds it
			// is 0.35.
			musicSource.volume = timer / MUSIC_FADE_TIME * musicVolume;
			yield return null;
		}
		musicSource.volume = 0;
		musicSource.Stop();
		playlistRunning = false;
		musicSource.volume = musicVolume;
	}
	IEnumerator CrossfadeMusic(AudioClip _newTrack, bool _loop) {
		var timer = MUSIC_FADE_TIME;
		while(timer > 0) {
			timer -= Time.deltaTime;
			musicSource.volume = timer / MUSIC_FADE_TIME * musicVolume;
			yield return null;
		}
		musicSource.volume = 0;
		// Clearing the flag makes a running playlist's wait loop exit on its next frame instead of
		// moving on to its next track.
		playlistRunning = false;
		if(_newTrack != null) {
			musicSource.loop = _loop;
			Play(_newTrack);
		} else {
			musicSource.Stop();
		}
	}

	public void PlayMusicPlaylist(List<string> _trackList, bool _loopAfterFirst = false) {
		if(musicSource == null) {
			return;
		}
		// RunPlaylist indexes the list and wraps with a modulo by Count, so it needs at least one
		// track.
		if(_trackList.Count < 1) {
			return;
		}
		StartCoroutine(RunPlaylist(_trackList, _loopAfterFirst));
	}

	IEnumerator RunPlaylist(List<string> _trackList, bool _loopAfterFirst = false) {
		int trackCounter = 0;

		if(musicSource.isPlaying) {
			float timer = MUSIC_FADE_TIME;
			while(timer > 0) {
				timer -= Time.deltaTime;
				musicSource.volume = timer / MUSIC_FADE_TIME * musicVolume;
				yield return null;
			}
			musicSource.volume = 0;
		}
		playlistRunning = true;
		musicSource.Stop();
		musicSource.loop = false;
		while(playlistRunning) {
			AudioClip musicTrack = LoadClip(_trackList[trackCounter], true);
			if(musicTrack != null) {
				// From the second track on, looping makes that track repeat for good, since
				// isPlaying stays true; e.g. tracks A and B with the flag set play A once, then
				// loop B.
				if(trackCounter > 0 && _loopAfterFirst) {
					musicSource.loop = true;
				}
				Play(musicTrack);
				while(musicSource.isPlaying) {
					if(!playlistRunning) {
						yield break;
					}
					yield return null;
				}
			} else {
				// A missing track waits a frame, so a list with none that loads can't freeze the game.
				yield return null;
			}
			// Wraps to the first track after the last, so without looping the whole list repeats.
			trackCounter = (trackCounter + 1) % _trackList.Count;
		}
    }

	void Play(AudioClip _track) {
		musicSource.Stop();
		musicSource.clip = _track;
		musicSource.volume = musicVolume;
		musicSource.Play();
	}

	public static void RequestSound(string _soundName) {
		if(Instance == null || _soundName == null) {
			return;
		}

		AudioClip effect = LoadClip(_soundName, false);
		if(effect != null) {
			PlaySound(effect);
		} else {
			Debug.LogError("Sound \"" + _soundName + "\" could not be found in Cache or Resources!");
		}
	}

	public static void PlaySound(AudioClip _clip) {
		if(Instance == null || _clip == null) {
			return;
		}

		GameObject soundObject = Instantiate(Instance.soundEffectPrefab, Instance.transform);
		AudioSource source = soundObject.GetComponent<AudioSource>();
		if(source != null) {
			source.Stop();
			source.loop = false;
			source.clip = _clip;
			source.volume = Instance.soundEffectVolume;
			source.Play();
			// The copy is destroyed after 5 seconds, whatever the clip's length.
			Destroy(soundObject, 5f);
		} else {
			Debug.LogError("Error finding audio source component!");
			Destroy(soundObject);
		}
	}

	#endregion

	#region Utilities

	public static AudioClip LoadClip(string _clipName, bool _isMusic) {
		if(Instance == null || _clipName == null) {
			return null;
		}

		AudioClip returnClip;
		if(!Instance.cachedAudio.TryGetValue(_clipName, out returnClip)) {
			// Only successful loads are cached, so a missing name is tried again on each request.
			returnClip = Resources.Load("Audio/" + (_isMusic ? "Music/" : "Sounds/") + _clipName) as AudioClip;
			if(returnClip != null) {
				Instance.cachedAudio.Add(_clipName, returnClip);
			}
		}
		return returnClip;
	}

	public static AudioClip ShootSound {
		get { return Instance.shootSound; }
	}

	public static void AdjustMusicVolume(float _volume) {
		if(Instance == null) {
			return;
		}
		// Set on the source too, so a track that is already playing changes volume at once.
		Instance.musicVolume = Mathf.Clamp01(_volume);
		Instance.musicSource.volume = Instance.musicVolume;
		PlayerPrefs.SetFloat(MUSIC_VOLUME, Instance.musicVolume);
	}

	public static void AdjustSoundVolume(float _volume) {
		Instance.soundEffectVolume = Mathf.Clamp01(_volume);
		// Affects only sounds started later; effects already playing keep their volume.
		PlayerPrefs.SetFloat(SOUND_VOLUME, Instance.soundEffectVolume);
	}

	public static float GetMusicVolume() {
		if(Instance == null) {
			return 0.7f;
		}
		return Instance.musicVolume;
	}

	public static float GetSoundVolume() {
		if(Instance == null) {
			return 0.7f;
		}
		return Instance.soundEffectVolume;
	}

	#endregion

	#region Awake

	private void Awake() {
		if(Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
		if(PlayerPrefs.HasKey(MUSIC_VOLUME)) {
			musicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME);
		} else {
			musicVolume = 0.7f;
		}
		if(PlayerPrefs.HasKey(SOUND_VOLUME)) {
			soundEffectVolume = PlayerPrefs.GetFloat(SOUND_VOLUME);
		} else {
			soundEffectVolume = 0.7f;
		}
		// Volumes must be read before preloading; 0.7 is the default when nothing is saved.
		Instance.PreloadAudio();
	}

	void PreloadAudio() {
		cachedAudio = new Dictionary<string, AudioClip>();
		AudioClip[] audio = Resources.LoadAll<AudioClip>("Audio/");
		foreach(AudioClip clip in audio) {
			// Keys are bare clip names, so music and sounds share one namespace, a cache hit
			// ignores _isMusic, and two clips with the same name make Add throw.
			cachedAudio.Add(clip.name, clip);
		}
	}

	#endregion

	#region Sound Clips

	[Header("Audio Clips")]
	[SerializeField]
	AudioClip shootSound;

	#endregion
}
