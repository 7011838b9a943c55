using UnityEngine;

/// <summary>
/// Level music on the object tagged LevelAudio: the normal clip from the start, cross-faded to
/// the panic clip for the sword duel and back. It follows AudioManager.MuteMusic.
/// </summary>
public class LevelAudio : MonoBehaviour
{
	public AudioClip normalBG;
	public AudioClip panicBG;

	const float FadeDuration = 1.6f;

	AudioSource _source;

	void Start()
	{
		_source = SingleTon<AudioManager>.Instance.PlayContinuously(normalBG, transform);
	}

	void Update()
	{
		if (_source != null)
		{
			_source.mute = SingleTon<AudioManager>.Instance.MuteMusic;
		}
	}

	public void SwitchToPanicBG()
	{
		SingleTon<AudioManager>.Instance.FadeToClip(_source, panicBG, FadeDuration);
	}

	public void SwitchToNormalBG()
	{
		SingleTon<AudioManager>.Instance.FadeToClip(_source, normalBG, FadeDuration);
	}
}
