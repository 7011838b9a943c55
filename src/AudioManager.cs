/*
 * Plays one-shot clips on temporary child objects and looping clips on an emitter's own
 * AudioSource, and fades volumes with coroutines. All one-shot sounds use the two mute flags.
 * Every one-shot overload ends in the five-argument Play. That method names its child "Audio" plus
 * the clip name, so later Play calls and IsClipPlaying can find the child until it is destroyed.
 * The fades are coroutines started on this component, so they run only while it is active.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : SingleTon<AudioManager> 
{
    public bool MuteMusic { get; set; }
    public bool MuteSFX { get; set; }

    public AudioManager()
    {
    }

    void Awake()
    {
        DoNotDestroyOnLoad = true;

        // The stored int is read as a bool (0 is false, anything else true) and sets both flags.
        // If the key is missing, both flags stay false.
        if (PlayerPrefs.HasKey("MuteAudio"))
        {
            MuteMusic = MuteSFX = System.Convert.ToBoolean(PlayerPrefs.GetInt("MuteAudio"));
        }
    }

    void Update () 
    {
        // Because of the else, a frame with both M and S pressed toggles only music. A toggle does
        // not reach sources that are already playing; they pick up MuteSFX only when Play or
        // PlayContinuously runs for them again.
        if (Input.GetKeyDown (KeyCode.M))
        {
            MuteMusic = !MuteMusic;
        }
        else if (Input.GetKeyDown (KeyCode.S))
        {
            MuteSFX = !MuteSFX;
        }
    }
    
    public AudioSource Play (AudioClip clip, Transform emitter) 
    {
        return Play (clip, emitter, 1.0f, 1.0f, false);
    }
    
    public AudioSource Play (AudioClip clip, Transform emitter, float vol) 
    {
        return Play (clip, emitter, vol, 1.0f, false);
    }
    
    public AudioSource Play (AudioClip clip, Transform emitter, bool allowMultiple) 
    {
        return Play (clip, emitter, 1.0f, 1.0f, allowMultiple);
    }

    /// <summary>
    /// Returns null for a null clip, or when this emitter already has a child for the clip and
    /// allowMultiple is false. Otherwise it returns the newly started source.
    /// </summary>
    public AudioSource Play (AudioClip clip, Transform emitter, float vol, float pitch, bool allowMultiple)
    {
        if(clip == null)
        {
            Debug.LogWarning("Audio Clip is empty but trying to call Play fun from " + emitter.name, emitter);
            return null;
        }

        // FindChild looks only at the emitter's direct children, so the same clip playing under
        // another emitter does not block this one.
        Transform source = emitter.FindChild ("Audio" + clip.name);
        if(source != null)
        {
            // An existing child is given the current SFX mute state even when no new sound is
            // started.
            source.audio.mute = MuteSFX;
            if(!allowMultiple)
                return null;
        } 
        
        GameObject aud = new GameObject("Audio" + clip.name);
        aud.transform.position = emitter.transform.position;
        // Parenting keeps the sound moving with the emitter after it starts.
        aud.transform.parent = emitter;

        AudioSource audioSrc = GlobalHelper.GetOrAddComponent<AudioSource>(aud.transform);
        audioSrc.mute = MuteSFX;
        audioSrc.clip = clip;
        audioSrc.volume = vol;
        audioSrc.pitch = pitch;
        audioSrc.minDistance = 5;
        audioSrc.Play();

        // The child is destroyed once the clip has played at its pitch, and after that the name no
        // longer matches.
        Destroy(aud, clip.length / pitch);
        
        return audioSrc;
    }

    public bool IsClipPlaying (AudioClip clip)
    {
        // GameObject.Find searches the whole scene for an active object by name. The clip's child
        // under any emitter therefore counts, and so does any other object with that exact name.
        GameObject audioClip = GameObject.Find("Audio" + clip.name);
        if(audioClip != null)
        {
            return true;
        }

        return false;
    }
	
	public AudioSource PlayContinuously (AudioClip clip, Transform emitter) 
	{
		// This uses the emitter's own AudioSource rather than a child, so each emitter can loop
		// only one clip at a time.
		AudioSource audioSrc = GlobalHelper.GetOrAddComponent<AudioSource>(emitter);
		
		// A source that is already playing, even a different clip, keeps its clip; only its mute
		// state is refreshed.
		if (audioSrc.isPlaying)
		{
			audioSrc.mute = MuteSFX;
			return audioSrc;
		}

		audioSrc.clip = clip;
		audioSrc.loop = true;
		audioSrc.mute = MuteSFX;
		audioSrc.minDistance = 3;
		audioSrc.Play();

		return audioSrc;
	}
	
    public void FadeToAudioSource (AudioSource from, AudioSource to)
	{
		FadeToAudioSource (from, to, 0.8f);
	}

	public void FadeToAudioSource (AudioSource from, AudioSource to, float fadeDuration)
	{
		// Both fades start together and last the same time: from goes to volume 0 and to goes to
		// volume 1. Neither source is played or stopped here.
		StartCoroutine (VolumeFading (from, 0f, fadeDuration));
		StartCoroutine (VolumeFading (to, 1f, fadeDuration));
	}

	public void FadeVolume (AudioSource source, float toVolume, float duration)
	{
		StartCoroutine (VolumeFading (source, toVolume, duration));
	}

	public void FadeToClip (AudioSource source, AudioClip toClip, float fadeDuration)
	{
		StartCoroutine (FadeToAudioClip (source, toClip, fadeDuration));
	}

	private IEnumerator FadeToAudioClip (AudioSource source, AudioClip toClip, float fadeDuration)
	{
		// divide by 2 because we do a fade out and then a fade in.
		float duration = fadeDuration * 0.5f;

		// Waiting on the nested coroutine makes the clip swap happen only after the fade-out ends.
		// For example, fadeDuration 0.8 gives 0.4 s out and then 0.4 s in.
		yield return StartCoroutine (VolumeFading (source, 0f, duration));
		source.clip = toClip;
		source.Play ();
		yield return StartCoroutine (VolumeFading (source, 1f, duration));
	}

	private IEnumerator VolumeFading (AudioSource source, float toVolume, float fadeDuration)
	{
		// A null source ends the coroutine at once without waiting a frame.
		if (source != null)
		{
			float temp = 0f;
			float startVol = source.volume;
			// temp moves from 0 to 1 over fadeDuration seconds. For example, a duration of 0.5
			// gives rate 2; at 60 fps temp gains about 0.033 per frame and reaches 1 after about
			// 30 frames.
			float rate = 1.0f / fadeDuration;
					
			while (temp < 1.0f)
			{
				temp += Time.deltaTime * rate;
				source.volume = Mathf.Lerp (startVol, toVolume, temp);
				yield return  null;
			}

			source.volume = toVolume;
		}
	}
}
