using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small helpers shared by the game's scripts.
/// </summary>
public static class GlobalHelper
{
	/// <summary>
	/// Depth-first search of every descendant (not the root itself) by name; null if none.
	/// </summary>
	public static GameObject FindChildGameObject(Transform parent, string name, bool includeInactive)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!includeInactive && !child.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindChildGameObject(child, name, includeInactive);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static T GetOrAddComponent<T>(Transform t) where T : Component
	{
		T component = t.GetComponent<T>();
		if (component == null)
		{
			component = t.gameObject.AddComponent<T>();
		}
		return component;
	}

	/// <summary>
	/// Shuffles the list in place (Fisher-Yates).
	/// </summary>
	public static void Shuffle<T>(List<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	/// <summary>
	/// Plays the clip on the enemy unless that clip is already playing anywhere; a null clip is
	/// skipped.
	/// </summary>
	public static void PlayAudioClipIfNotPlaying(EnemyAI ai, AudioClip clip)
	{
		if (clip == null)
		{
			return;
		}
		if (!SingleTon<AudioManager>.Instance.IsClipPlaying(clip))
		{
			SingleTon<AudioManager>.Instance.Play(clip, ai.transform);
		}
	}
}
