/*
 * An empty marker component whose transform positions an elephant spawn.
 */
using UnityEngine;

public class ElephantSpawnPoint : MonoBehaviour 
{
}
