/*
 * Holds two transforms that Player_Idle's level skip reads; it uses the second one when that is
 * set.
 */
using UnityEngine;

public class PlayerCoverPt : MonoBehaviour 
{
    public Transform m_NextCoverPoint;
    public Transform m_NextProxyPoint;

	void Start () {
	
	}
	
	void Update () {
	
	}
}
