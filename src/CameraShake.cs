/*
 * Provides two camera effects: a timed random shake, and a full-screen blood overlay that fades
 * from white to clear. Start records the base pose, and each shake snaps back to it when it ends.
 * Anything that moves the camera must update that pose through SetCameraBaseValues, or later
 * shakes will pull the camera back to the old spot.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour 
{
	public bool IsShaking {get; private set;}
	public float shakeIntensity;
	public float shakeDecay = 0.02f;
	
	Vector3 originalPos;
	Vector3 _baseCameraPos;
	Quaternion _baseCameraRotation;
	Quaternion originalRotation;
	GameObject _bloodScreen;
	
	void Start()
	{
		_bloodScreen = GlobalHelper.FindChildGameObject(transform, "BloodScreen", true);
		_baseCameraPos = transform.position;
		_baseCameraRotation = transform.rotation;
		IsShaking = false;
	}
	
	IEnumerator Shake( Transform tr, float shakeIntensity,  float time)
	{
		Vector3 originalPos = tr.position;
		Quaternion originalRotation = tr.rotation;
		
		float t = 0;
		// Progress t runs from 0 to 1 at rate 1/time; the default Shake() passes time 0.1, giving
		// rate 10, so it lasts about 0.1 s of frames.
		float rate = 1.0f/time;
		
		while ( t <= 1.0f )
		{
			IsShaking = true;
			t += Time.deltaTime * rate;
			transform.position = originalPos + ( Random.insideUnitSphere + new Vector3(0,0,0.2f) ) * shakeIntensity;
			transform.rotation = new Quaternion( originalRotation.x + Random.Range(-shakeIntensity,shakeIntensity) * .1f,  originalRotation.y + Random.Range( -shakeIntensity,shakeIntensity ) * .1f,  originalRotation.z + Random.Range( -shakeIntensity,shakeIntensity ) * .1f,  originalRotation.w + Random.Range( -shakeIntensity,shakeIntensity ) * 0.3f );
			yield return null;
		}
		IsShaking = false;
		transform.position = _baseCameraPos;
		transform.rotation = _baseCameraRotation;	
	}

	public void Shake()
	{
		StartCoroutine(Shake(transform, 0.02f, 0.1f));
	}
	
	public void Shake(float intensity, float duration)
	{
		StartCoroutine(Shake(transform, intensity, duration));
	}
	
	public void ShowOnScreenBlood()
	{
		// Stopping by name first restarts the 2-second fade instead of leaving two fades writing
		// the same material colour.
		StopCoroutine("ShowBloodScreenEffect");
		StartCoroutine("ShowBloodScreenEffect", 2.0f);
	}
	
	IEnumerator ShowBloodScreenEffect(float time)
	{
		if(_bloodScreen != null)
		{
			_bloodScreen.SetActive(true);
			_bloodScreen.renderer.material.color = Color.white;
			Color original = Color.white;
			Color toColor = Color.clear;
			float rate = 1f/time;
			float t=0f;
			while(t<1.0f)
			{
				t += Time.deltaTime*rate;
				_bloodScreen.renderer.material.color = Color.Lerp(original, toColor, t);
				yield return null;
			}
			_bloodScreen.SetActive(false);
		}
	}
	
	public void SetCameraBaseValues(Vector3 position, Quaternion rotation)
	{
		_baseCameraPos = position;
		_baseCameraRotation = rotation;
	}
}
