/*
 * PlayerPrefs wrapper used as a singleton. GetInt writes 0 for a missing key before reading it, so
 * HasKey returns true for that key afterwards. GetFloat and GetString return PlayerPrefs defaults
 * without storing anything.
 */
using UnityEngine;

public class SaveManager : SingleTon<SaveManager> 
{
	public SaveManager() {}
		

	public void ClearSaveData ()
	{
		// Removes every key, including the mute setting, coins and achievements.
		PlayerPrefs.DeleteAll ();
	}		
		
	public void DeleteKey (string key)
	{
		PlayerPrefs.DeleteKey (key);
	}
		
	public void SetInt (string key, int val)
	{
		PlayerPrefs.SetInt (key, val);
	}
		
	public void SetFloat (string key, float val)
	{
		PlayerPrefs.SetFloat (key, val);
	}
		
	public void SetString (string key, string val)
	{
		PlayerPrefs.SetString (key, val);
	}
		
	public int GetInt (string key)
	{
		if (!PlayerPrefs.HasKey (key))
		{
			PlayerPrefs.SetInt (key, 0);
		}

		return PlayerPrefs.GetInt (key);
	}
		
	public float GetFloat (string key)
	{
		return PlayerPrefs.GetFloat (key);
	}
		
	public string GetString (string key)
	{
		return PlayerPrefs.GetString (key);
	}
		
	public bool HasKey (string key)
	{
		return PlayerPrefs.HasKey (key);
	}
		
}
