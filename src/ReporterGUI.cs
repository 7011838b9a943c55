using UnityEngine;
using Privador;

/// <summary>
/// Forwards Unity's OnGUI calls to the Reporter on this same GameObject.
/// </summary>
public class ReporterGUI : MonoBehaviour
{
	Reporter reporter;

	// Use this for initialization
	void Awake ()
	{
		reporter = gameObject.GetComponent<Reporter>();
	}
	
	// OnGUI is called for rendering and handling GUI events.
	void OnGUI()
	{
		reporter.OnGUIDraw();
	}
}
