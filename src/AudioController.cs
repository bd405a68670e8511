/*
 * Plays a named sound effect on one shared AudioSource, using the first AudioBucket whose clipName
 * matches.
 */
using System;
using UnityEngine;
using System.Linq;

public class AudioController : MonoSingleton<AudioController> {

	public AudioSource fxAudioSource;

	public AudioBucket[] audioSounds;

	public void Play(string clipName){
		var bucket = audioSounds.FirstOrDefault (x => x.clipName == clipName);

		// An unknown name does nothing; a match replaces the clip and volume on the shared source
		// before playing.
		if (bucket != null) {
			fxAudioSource.clip = bucket.audioClip;
			fxAudioSource.volume = bucket.volume;
			fxAudioSource.Play ();
		}
	}
}

[Serializable]
public class AudioBucket{
	public string clipName;
	public AudioClip audioClip;
	public float volume;
}
