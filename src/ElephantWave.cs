/*
 * A singleton that launches elephant stampedes and tracks live elephants. Each Elephant adds
 * itself in Start and removes itself before destruction, so an empty list means the wave is over.
 * Setting startWave launches a wave from the inspector spawn points, but only when none remain
 * alive.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElephantWave : SingleTon<ElephantWave> 
{	
	public List<ElephantSpawnPoint> spawnPoints = new List<ElephantSpawnPoint>();
	public List<Elephant> elephantsSpawned = new List<Elephant>();
	GameObject elephantPrefab;
	
	public bool startWave = false;
	
	void Awake()
	{
		elephantPrefab = Resources.Load("Powerups/Elephant") as GameObject;
	}
	
	void Update () 
	{
		if(startWave && IsReadyToDeploy())
		{
			StartWave(spawnPoints);
			startWave = false;
		}
	}
	
	public void StartWave(List<ElephantSpawnPoint> spawnPoints)
	{
		Camera.main.GetComponent<CameraShake>().Shake(0.02f, 10f);
		SingleTon<AudioManager>.Instance.Play(SingleTon<AudioClipContainer>.Instance.ElephantsRun, Camera.main.transform);
		foreach(ElephantSpawnPoint sp in spawnPoints)
		{
			if(Camera.main == null)	Debug.Log("Camera is not there");
			
			// f is 1 when the spawn point lies left of the camera, else -1. It mirrors the
			// prefab's Euler angles and places the second elephant 2 units further from the camera
			// on the same side.
			int f = sp.transform.position.x < Camera.main.transform.position.x ? 1 : -1;
			GameObject elephant1 = Instantiate(elephantPrefab, sp.transform.position, Quaternion.Euler(f*elephantPrefab.transform.rotation.eulerAngles)) as GameObject;
			GameObject elephant2 = Instantiate(elephantPrefab, sp.transform.position-f*new Vector3(2f,0,0), Quaternion.Euler(f*elephantPrefab.transform.rotation.eulerAngles)) as GameObject;
	
			// Integer Random.Range excludes its max, so speeds are 6 or 7 for the first elephant
			// and 4 or 5 for the second.
			elephant1.GetComponent<Elephant>().speed = Random.Range(6,8);
			elephant2.GetComponent<Elephant>().speed = Random.Range(4,6);
		}
	}
	
	public void Register(Elephant elephant)
	{
		if(!elephantsSpawned.Contains(elephant))
		{
			elephantsSpawned.Add(elephant);
		}
	}
	
	public void UnRegister(Elephant elephant)
	{
		if(elephantsSpawned.Contains(elephant))
		{
			elephantsSpawned.Remove(elephant);
		}
	}
	
	public bool IsWaveCleared()
	{
		if(elephantsSpawned.Count == 0)
		{
			return true;
		}
		return false;
	}
	
	public bool IsReadyToDeploy()
	{
		return elephantsSpawned.Count == 0 ? true : false;
	}
}
