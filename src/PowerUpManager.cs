/*
 * Handles two power-ups on the player object. DeployShield turns a shield child on for shieldTime
 * seconds and sets IsShieldActive for that span. FireCannon launches boulders, loaded once from
 * Resources in Awake, toward cover points with a delay between shots. The activeBoulders list is
 * filled through RegisterBoulder and UnRegisterBoulder, and CanFireCannon allows a new shot only
 * while that list is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpManager : MonoBehaviour
{
    public GameObject shield;
    [Header("Shield Stuff")]
    public float shieldTime = 3f;

    [Header("Cannon Stuff")]
    public float delay;
    public List<Boulder> activeBoulders = new List<Boulder>();
    public Vector3 offsetFromCoverPoint;

    private GameObject _boulder;

    public bool IsShieldActive { get; private set; }

    void Awake()
    {
        IsShieldActive = false;
        if (shield == null)
        {
            shield = GlobalHelper.FindChildGameObject(transform, "Shield", true);
        }

        _boulder = Resources.Load("Powerups/Boulder") as GameObject;
    }

    public void DeployShield()
    {
        StartCoroutine("ActivateShield");

		// Play shield sound
		AudioManager.Instance.Play(AudioClipContainer.Instance.SheildActive, Camera.main.transform);
    }

    private IEnumerator ActivateShield()
    {
        if (shield != null)
        {
            shield.SetActive(true);
        }
        // IsShieldActive follows the timer even when no shield object was found, so only the
        // visual is skipped.
        IsShieldActive = true;

        yield return new WaitForSeconds(shieldTime);

        if (shield != null)
        {
            shield.SetActive(false);
        }
        IsShieldActive = false;

		// Play shield deabale sound
		AudioManager.Instance.Play(AudioClipContainer.Instance.SheildDeActive, Camera.main.transform);
    }


    public void FireCannon()
    {
        StartCoroutine("ShootBoulders");

		// Play cannon sound
		AudioManager.Instance.Play(AudioClipContainer.Instance.CannonBallFired, Camera.main.transform);
    }

    private IEnumerator ShootBoulders()
    {
        List<CoverPoint> targetPoints = null;
        int numberOfProjectiles = 0;

        if (LevelManager.Instance.ActiveCoverPoints != null)
        {
            targetPoints = LevelManager.Instance.ActiveCoverPoints;
            // Up to three shots aim at the active cover points: 5 points give 3 shots, 2 points
            // give 2.
            numberOfProjectiles = targetPoints.Count > 3 ? 3 : targetPoints.Count;
        }
        else
        {
            // Without an active list, a single shot aims at the first of the current wave's cover
            // points.
            targetPoints = LevelManager.Instance.GetCurrentWaveCoverPoints();
            numberOfProjectiles = 1;
        }

        // With no target points nothing is fired.
        if (targetPoints.Count == 0)
        {
            Debug.LogError("No target points to shoot Cannon");
            yield break;
        }

        int targetPointindex = 0;
        for (int i = 0; i < numberOfProjectiles; i++)
        {
            //Create a Cannon Ball Instance
            GameObject newBoulder = Instantiate(_boulder, Camera.main.transform.position + Camera.main.transform.forward * -2, _boulder.transform.rotation) as GameObject;

            //Launch the projectile
            Projectile.Instance.Launch(newBoulder.transform, Camera.main.transform.position + Camera.main.transform.forward * -2, targetPoints[targetPointindex].transform.position + new Vector3(Random.Range(-offsetFromCoverPoint.x, offsetFromCoverPoint.x), 0, Random.Range(-offsetFromCoverPoint.z, offsetFromCoverPoint.z)));
            // The index wraps to 0 past the last point, so shots cycle through the targets in
            // order.
            targetPointindex++;
            if (targetPointindex >= targetPoints.Count)
                targetPointindex = 0;

            // The wait also follows the last shot, so the coroutine ends delay seconds after the
            // final launch.
            yield return new WaitForSeconds(delay);
        }
    }

    public void RegisterBoulder(Boulder boulder)
    {
        // Duplicates are ignored, so one boulder counts only once toward CanFireCannon.
        if (!activeBoulders.Contains(boulder))
            activeBoulders.Add(boulder);
    }

    public void UnRegisterBoulder(Boulder boulder)
    {
        if (activeBoulders.Contains(boulder))
            activeBoulders.Remove(boulder);
    }

    public bool CanFireCannon()
    {
        return activeBoulders.Count == 0;
    }
}
