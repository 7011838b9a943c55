using UnityEngine;
using System.Collections;

/// <summary>
/// Moves objects along a ballistic arc from one point to another.
/// </summary>
public class Projectile : SingleTon<Projectile>
{
	/// <summary>
	/// Used when no arc reaches the target at the given angle.
	/// </summary>
	const float StraightSpeed = 20f;

	public void Launch(Transform t, Vector3 from, Vector3 to)
	{
		Launch(t, from, to, 45f, 9.8f, true);
	}

	/// <summary>
	/// angle is the elevation in degrees; with faceMotion the object turns along its velocity.
	/// The flight stops early if the object is destroyed.
	/// </summary>
	public void Launch(Transform t, Vector3 from, Vector3 to, float angle, float gravity, bool faceMotion)
	{
		StartCoroutine(Fly(t, from, to, angle, gravity, faceMotion));
	}

	IEnumerator Fly(Transform t, Vector3 from, Vector3 to, float angle, float gravity, bool faceMotion)
	{
		Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
		float d = flat.magnitude;
		float h = to.y - from.y;
		float theta = angle * Mathf.Deg2Rad;
		float cos = Mathf.Cos(theta);
		float sin = Mathf.Sin(theta);
		// From h = d tan(angle) - g d^2 / (2 v^2 cos^2(angle)), solved for the launch speed v.
		float denom = 2f * cos * cos * (d * Mathf.Tan(theta) - h);
		bool arc = d > 0f && gravity > 0f && denom > 0f;

		float speed = arc ? Mathf.Sqrt(gravity * d * d / denom) : StraightSpeed;
		float duration = arc ? d / (speed * cos) : Vector3.Distance(from, to) / StraightSpeed;
		Vector3 across = arc ? flat / d : Vector3.zero;

		float time = 0f;
		while (time < duration)
		{
			if (t == null)
			{
				yield break;
			}

			Vector3 velocity;
			if (arc)
			{
				t.position = from + across * (speed * cos * time) + Vector3.up * (speed * sin * time - 0.5f * gravity * time * time);
				velocity = across * (speed * cos) + Vector3.up * (speed * sin - gravity * time);
			}
			else
			{
				t.position = Vector3.Lerp(from, to, time / duration);
				velocity = to - from;
			}

			if (faceMotion && velocity != Vector3.zero)
			{
				t.rotation = Quaternion.LookRotation(velocity);
			}

			yield return null;
			time += Time.deltaTime;
		}

		if (t != null)
		{
			t.position = to;
		}
	}
}
