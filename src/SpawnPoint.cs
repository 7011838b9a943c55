using UnityEngine;

/// <summary>
/// Marker only; LevelManager takes a wave's enemy spawn points from these under the active setup.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
}
