/*
 * Wraps each AudioSource with a name and a category, and keeps them in a serialized array that can
 * be searched by name or filtered by category. Each Audio records its source's volume at
 * construction or Init as MaxVolume. Stop restores this level, and the fades in SoundManager aim
 * for it. AudioLibrary.Init refreshes that value for every entry, and all lookups walk the array
 * in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
	[System.Serializable]
	public class Audio
	{
		[SerializeField] string name;
		[SerializeField] Type type;
		[SerializeField] AudioSource source;

		float maxVolume;

		public Audio(Type type, AudioSource source)
		{
			this.type = type;
			this.source = source;
			maxVolume = source.volume;
		}

		/// <summary>
		/// Reads the source's current volume again as MaxVolume; library entries get their value
		/// through this call.
		/// </summary>
		public void Init()
		{
			maxVolume = source.volume;
		}

		public void Play()
		{
			// A clip that is already playing is left alone here, while ForcePlay restarts it from
			// the beginning.
			if (!source.isPlaying)
				source.Play();
		}

		public void ForcePlay()
		{
			source.Play();
		}

		public void Pause()
		{
			if (source.isPlaying)
				source.Pause();
		}

		public void Resume()
		{
			source.UnPause();
		}

		public void Stop()
		{
			source.Stop();
			// Puts the volume back to MaxVolume after a fade has lowered it, so the next Play
			// starts at full level.
			source.volume = maxVolume;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public Type Type
		{
			get
			{
				return type;
			}
		}

		public float Pitch
		{
			get
			{
				return source.pitch;
			}
			set
			{
				source.pitch = value;
			}
		}

		public float MaxVolume
		{
			get
			{
				return maxVolume;
			}
		}

		public float Volume
		{
			get
			{
				return source.volume;
			}
			set
			{
				source.volume = value;
			}
		}

		public bool IsPlaying
		{
			get
			{
				return source.isPlaying;
			}
		}
	}

	[System.Serializable]
	public class AudioLibrary
	{
		[SerializeField] Audio[] audioLibrary;

		public void Init()
		{
			for (int i = 0; i < audioLibrary.Length; i++)
			{
				audioLibrary[i].Init();
			}
		}

		public Audio this[string name]
		{
			get
			{
				return GetAudioWithName(name);
			}
		}

		public Audio GetAudioWithName(string audioName)
		{
			int i = 0;

			// Linear search: when names repeat the first entry wins, and a missing name gives
			// null.
			while (i < audioLibrary.Length && audioLibrary[i].Name != audioName)
				i++;

			if (i < audioLibrary.Length)
				return audioLibrary[i];

			return null;
		}

		public List<Audio> GetAllAudioOfType(Type type)
		{
			List<Audio> audios = new List<Audio>();

			for (int i = 0; i < audioLibrary.Length; i++)
			{
				if (audioLibrary[i].Type == type)
					audios.Add(audioLibrary[i]);
			}

			// A new list is built on each call and is empty when no entry has the type.
			return audios;
		}

		public void PauseAllOfType(Type type)
		{
			for (int i = 0; i < audioLibrary.Length; i++)
			{
				if (audioLibrary[i].Type == type)
					audioLibrary[i].Pause();
			}
		}

		public void ResumeAllOfType(Type type)
		{
			for (int i = 0; i < audioLibrary.Length; i++)
			{
				if (audioLibrary[i].Type == type)
					audioLibrary[i].Resume();
			}
		}
	}
}
