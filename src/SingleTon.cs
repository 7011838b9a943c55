using UnityEngine;

/// <summary>
/// Base of the managers: Instance is the live one in the scene, or a new one on its own
/// GameObject. A destroyed instance is looked up again.
/// </summary>
public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;
	static bool _doNotDestroyOnLoad;

	public static T Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
				if (_instance == null)
				{
					_instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				KeepIfAsked();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Set from the instance's own Awake or OnEnable, which may run inside AddComponent before
	/// Instance has cached it, so the instance is looked up here too.
	/// </summary>
	public static bool DoNotDestroyOnLoad
	{
		get { return _doNotDestroyOnLoad; }
		set
		{
			_doNotDestroyOnLoad = value;
			if (_instance == null)
			{
				_instance = FindObjectOfType<T>();
			}
			KeepIfAsked();
		}
	}

	static void KeepIfAsked()
	{
		if (_doNotDestroyOnLoad && _instance != null)
		{
			DontDestroyOnLoad(_instance.gameObject);
		}
	}
}
