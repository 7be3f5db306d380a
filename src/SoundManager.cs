/*
 * Plays the game's sounds by name from a serialized audio library and manages music. One track is
 * current, changes between tracks are cross-fades, and a pause mode slows and quiets the main
 * music. SoundManager and CoinSoundManager each register a static instance in Awake.
 * CoinSoundManager fetches its two coin clips from SoundManager in Start, so SoundManager's Awake
 * must already have run. Running fades are tracked per clip, so a new fade on a clip stops the old
 * one, and muting acts on the global AudioListener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Audio;

public class CoinSoundManager : MonoBehaviour
{
	static CoinSoundManager instance;

	/// <summary>
	/// With the default values, each pitched coin adds 0.05 to the pitch starting from 1, so the
	/// cap of 1.5 is reached around the tenth coin in a row.
	/// </summary>
	[SerializeField] float deltaPitchC = 0.05f;
	[SerializeField] float iniPitchC = 1f;
	[SerializeField] float maxPitchC = 1.5f;
	
	float lastCoinTime;
	SoundManager soundManager;
	Audio.Audio coinGet;
	Audio.Audio coinGetPitch;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		coinGet = SoundManager.Instance.GetAudioWithName("GetCoin");
		coinGetPitch = SoundManager.Instance.GetAudioWithName("GetCoinPitch");
		coinGetPitch.Pitch = iniPitchC;
	}

	void FixedUpdate()
	{
		// Three seconds without a pitched coin resets the streak to the starting pitch.
		if ((Time.time - lastCoinTime) > 3f)
		{
			coinGetPitch.Pitch = iniPitchC;
		}
	}

	public static CoinSoundManager Instance {
		get {
			return instance;
		}
	}

	public void PlayGetCoin()
	{
		coinGet.ForcePlay();
	}

	public void PlayGetCoinApplyingPitch()
	{
		playGetCoinWithPitch(getIncrementedCoinsPitch());
	}

	void playGetCoinWithPitch(float pitch)
	{
		coinGetPitch.Pitch = pitch;
		coinGetPitch.ForcePlay();
		lastCoinTime = Time.time;
	}

	float getIncrementedCoinsPitch()
	{
		float newPitch = coinGetPitch.Pitch + deltaPitchC;
		return newPitch > maxPitchC? maxPitchC: newPitch;
	}
}

public class SoundManager : MonoBehaviour
{
	static SoundManager instance;
	
	[SerializeField] AudioLibrary audioLibrary;
	[SerializeField] float maxAudibleEnemyDistance = 20;

	float mainMusicVolume;
	float bossMusicVolume;
	float volumeNitro;
	string currentMusicName;
	const string mainMusicName = "MainMusic";	
	Dictionary<Audio.Audio, IEnumerator> fades = new Dictionary<Audio.Audio, IEnumerator>();

	public static SoundManager Instance
	{
		get
		{
			return instance;
		}
	}	

	public float MaxAudibleEnemyDistance
	{
		get
		{
			return maxAudibleEnemyDistance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		audioLibrary.Init();

		if (!GameData.LoadSound()) Mute();

		startAudio();
	}

	public Audio.Audio GetAudioWithName(string name)
	{
		return audioLibrary[name];
	}

	public void Play(string audioName)
	{
		Audio.Audio audio = audioLibrary[audioName];

		// Music restarts from the beginning even when it is already playing, while other clips are
		// left alone if they are.
		if (audioLibrary[audioName].Type != Audio.Type.Music)
			audio.Play();
		else
			audio.ForcePlay();
	}

	public void ForcePlay(string audioName)
	{
		audioLibrary[audioName].ForcePlay();
	}

	public void Pause(string audioName)
	{
		audioLibrary[audioName].Pause();
	}

	public void Stop(string audioName)
	{
		audioLibrary[audioName].Stop();
	}

	public void FadeIn(string audioName, float fadeTime)
	{
		startFade(audioLibrary[audioName], fadeIn(audioLibrary[audioName], fadeTime));
	}

	public void FadeOut(string audioName, float fadeTime)
	{
		startFade(audioLibrary[audioName], fadeOut(audioLibrary[audioName], fadeTime));
	}

	/// <summary>
	/// Stops the fade still running on the same audio, so that two fades don't fight over its volume.
	/// </summary>
	void startFade(Audio.Audio audio, IEnumerator fade)
	{
		IEnumerator running;

		if (fades.TryGetValue(audio, out running))
			this.StopCoroutine(running);

		// Entries stay in the dictionary after a fade finishes; they are only replaced by the next
		// fade on the same clip.
		fades[audio] = fade;
		this.StartCoroutine(fade);
	}

	public void ChangeMusicTo(string newMusicName, float fadeTime)
	{
		// Requesting the current track does nothing, so a fade already under way isn't restarted.
		if (currentMusicName != newMusicName)
		{
			switchMusic(currentMusicName, newMusicName, fadeTime);
			currentMusicName = newMusicName;
		}
	}

	public void PlayPauseMusic ()
	{
		// currentMusicName is left unchanged here, so StopPauseMusic can fade back to the track
		// that was playing.
		if (currentMusicName != mainMusicName)
		{
			switchMusic(currentMusicName, mainMusicName, 0.5f);
		}
		
		audioLibrary[mainMusicName].Pitch = 0.86f;
		audioLibrary[mainMusicName].Volume = 0.15f;
	}

	public void StopPauseMusic ()
	{
		audioLibrary[mainMusicName].Pitch = 1f;
		audioLibrary[mainMusicName].Volume = 0.2f;
		
		if (currentMusicName != mainMusicName)
		{
			switchMusic(mainMusicName, currentMusicName, 0.5f);
		}
	}
	
	public void BackToHome ()
	{
		audioLibrary[mainMusicName].Pitch = 1f;
		audioLibrary[mainMusicName].Volume = 0.2f;
		
		currentMusicName = mainMusicName;
	}

	private void switchMusic(string from, string to, float fadeTime)
	{
		// Both fades start in the same frame, so the two tracks overlap for fadeTime seconds.
		FadeOut(from, fadeTime);
		this.FadeIn(to, fadeTime);
	}

	public void PauseGameplaySounds()
	{
		audioLibrary.PauseAllOfType(Audio.Type.Gameplay);
	}

	public void ResumeGameplaySounds()
	{
		audioLibrary.ResumeAllOfType(Audio.Type.Gameplay);
	}

	public void Mute()
	{
		audioListenerPause(true);
	}

	public void UnMute()
	{
		audioListenerPause(false);
	}

	public void PauseAllSounds()
	{
		Mute();
	}

	public void ResumeAllSounds()
	{
		if (GameData.LoadSound())
			UnMute();
	}

	void audioListenerPause(bool pause)
	{
		// Zeroing and pausing the listener silences every source at once; ResumeAllSounds lifts
		// this only when the saved sound setting is on.
		AudioListener.volume = pause? 0: 1;
		AudioListener.pause = pause;
	}
	
	/// <summary>
	/// A clip that isn't playing starts from silence; one that is, as after a fade-out that was
	/// stopped, rises from its current volume. A fadeTime of 0 makes the step infinite, so the clip
	/// jumps straight to full volume.
	/// </summary>
	IEnumerator fadeIn(Audio.Audio audio, float fadeTime)
    {
		if (!audio.IsPlaying)
		{
			audio.Volume = 0;
			audio.Play();
		}

		while (audio.Volume < audio.MaxVolume)
		{
			audio.Volume += audio.MaxVolume * Time.deltaTime / fadeTime;
			yield return 0;
		}
    }
	
	IEnumerator fadeOut(Audio.Audio audio, float fadeTime)
    {
		if (audio.IsPlaying)
		{
			audio.Volume = audio.MaxVolume;

			// Each frame removes MaxVolume times deltaTime divided by fadeTime: with a MaxVolume
			// of 0.2, a fadeTime of 0.5 and 60 frames per second, zero is reached after about 30
			// frames.
			while (audio.Volume > 0)
			{
				audio.Volume -= audio.MaxVolume * Time.deltaTime / fadeTime;
				yield return 0;
			}

			// Stop also puts the volume back to MaxVolume, ready for the next play.
			audio.Stop();
		}
    }

	void startAudio()
	{
		audioLibrary[mainMusicName].Play();
		currentMusicName = mainMusicName;
	}
}
