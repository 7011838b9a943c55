// CameraMgr.cs
// Attached with: Player (New_Ashoka)
// Description: This controls the camera movement in the game.
using UnityEngine;


namespace Privador
{
public class CameraMgr : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start, or later in NormalMode if the player did not exist yet.
    /// </summary>
    private GameObject _player;
    public Transform m_FadeEffectPlane;					// Plane, that fade in and out
    public Transform m_RedEffectPlane;      
	
	/// <summary>
	/// Counts down from 1 after a fade call; Update turns it into the fade plane's alpha.
	/// </summary>
	private float   _fadeTime;                          // On cam fade
    private bool    _FadeIn;
    
    // We are remembering player initial rotation to calculate below offsets
    public Vector3 m_FollowOffset			= new Vector3(4.859048f, 1.5f, -3.6004872f);
    /// <summary>
    /// Euler angles added to the player's rotation from when it was found, not to its current
    /// rotation.
    /// </summary>
    public Vector3 m_OrientationOffset      = new Vector3(-2.866736f, -41.39192f, 0.5f);
    /// <summary>
    /// The combat pair is applied the same way as the follow and orientation pair, chosen by
    /// CAM_MODE.
    /// </summary>
    public Vector3 m_CombatOffset           = new Vector3(2f, 1.5f, -5.0f);
    public Vector3 m_CombatOrientation      = new Vector3(-2.866736f, -16.3f, 0.0f);
	
	/// <summary>
	/// Captured once when the player is found, so later player turns do not rotate the camera.
	/// </summary>
	private Vector3 _initialPlayerRot       = Vector3.zero;
    private Quaternion _combatToRot         = Quaternion.identity;

    public CameraMode CAM_MODE      { get; set; }
	
	void Start () 
	{
        CAM_MODE = CameraMode.NormalMode;
        _player = GameManager.Instance.GetPlayer();
        if (_player != null)
        {
            // Snaps straight to the follow pose, so play starts without an ease-in from the
            // camera's scene pose.
            transform.rotation = Quaternion.Euler(_player.transform.rotation.eulerAngles + m_OrientationOffset);
            _initialPlayerRot = _player.transform.rotation.eulerAngles;
            transform.position = _player.transform.position + m_FollowOffset;
        }
        _FadeIn = false;
	}

	void Update () 
	{
        // Returning here also freezes fades, the red effect and the shake base while paused.
        if (GameManager.Instance.gameState == GameManager.GameState.Paused || GameManager.Instance.gameState == GameManager.GameState.EndGame)
        {
            return;
        }

        switch (CAM_MODE)
        {
        case (CameraMode.NormalMode):

            // To enable while checking gameplay, otherwise this would be always null
            if (_player == null)
            {
                _player = GameManager.Instance.GetPlayer();
                if (_player != null)
                {
                    transform.rotation = Quaternion.Euler(_player.transform.rotation.eulerAngles + m_OrientationOffset);
                    _initialPlayerRot = _player.transform.rotation.eulerAngles;
                    transform.position = _player.transform.position + m_FollowOffset;
                }
            }
            else
            {
                // Change Camera Rot.
                Quaternion toRot = Quaternion.Euler(_initialPlayerRot + m_OrientationOffset);
                // Slerp and Lerp by 5 × deltaTime close about 8% of the gap per frame at 0.016 s,
                // so the camera trails the player smoothly.
                transform.rotation = Quaternion.Slerp(transform.rotation, toRot, Time.deltaTime * 5f);

                // Change Camera Pos.
                Vector3 toPos = _player.transform.position + m_FollowOffset;
                transform.position = Vector3.Lerp(transform.position, toPos, Time.deltaTime * 5f);
            }

            break;

        case (CameraMode.CombatMode):
        {
            // Change Camera Pos.
            Vector3 toPos = _player.transform.position + m_CombatOffset;
            transform.position = Vector3.Lerp(transform.position, toPos, Time.deltaTime * 5f);

            // Change Camera Rot.
            Quaternion toRot = Quaternion.Euler(_initialPlayerRot + m_CombatOrientation);
            transform.rotation = Quaternion.Slerp(transform.rotation, toRot, Time.deltaTime * 5f);

            break;
        }
        }

        // Camera Fade Effect
        if (_fadeTime >= 0f)
        {
            // From the first frame, and again after a fade-out ends, _fadeTime sits at 0 and the
            // fade-out branch pins it back to 0 with alpha 1 every frame, keeping the plane opaque
            // until CameraFadeIn.
            _fadeTime -= Time.deltaTime;
            if (_FadeIn == false)
            {
                if (_fadeTime < 0.1f)
                {
                    _fadeTime = 0f;
                    m_FadeEffectPlane.renderer.material.color = new Color(
                        m_FadeEffectPlane.renderer.material.color.r, m_FadeEffectPlane.renderer.material.color.g,
                            m_FadeEffectPlane.renderer.material.color.b, 1f);
                }
                else
                {
                    // Fade-out alpha is 1 - _fadeTime, e.g. 0.5 s in gives 0.5; once less than 0.1
                    // is left it snaps to 1.
                    m_FadeEffectPlane.renderer.material.color = new Color(
                        m_FadeEffectPlane.renderer.material.color.r, m_FadeEffectPlane.renderer.material.color.g,
                            m_FadeEffectPlane.renderer.material.color.b, 1f - _fadeTime);
                }
            }
            else
            {
                // Fade-in alpha follows _fadeTime down from 1; once it drops below 0 the plane is
                // turned off on the next frame.
                m_FadeEffectPlane.renderer.material.color = new Color(
                    m_FadeEffectPlane.renderer.material.color.r, m_FadeEffectPlane.renderer.material.color.g, 
                        m_FadeEffectPlane.renderer.material.color.b, _fadeTime);
            }
        }
        else if (_FadeIn == true)
        {
            m_FadeEffectPlane.gameObject.SetActive(false);
        }

        // Red Screen Effect
        if (m_RedEffectPlane.gameObject.activeSelf)
        {
            // Alpha falls by 1 per second, so the red flash from SwitchOnBloodScreenEffect lasts
            // about one second before the plane is deactivated.
            float a = m_RedEffectPlane.renderer.material.color.a;
            a -= Time.deltaTime;

            m_RedEffectPlane.renderer.material.color = new Color(m_RedEffectPlane.renderer.material.color.r,
                            m_RedEffectPlane.renderer.material.color.g, m_RedEffectPlane.renderer.material.color.b, a);

            if (a <= 0f)
            {
                m_RedEffectPlane.gameObject.SetActive(false);
            }
        }

        // Camera Shake
        GetComponent<CameraShake>().SetCameraBaseValues(transform.position, transform.rotation);
        
	}

    /// <summary>
    /// Only NormalMode and CombatMode are handled; any other value leaves CAM_MODE unchanged.
    /// </summary>
    public void ChangeCameraMode(CameraMode camMode)
    {
        switch (camMode)
        {
        case(CameraMode.NormalMode):

            CAM_MODE = CameraMode.NormalMode;

            break;

        case(CameraMode.CombatMode):

            CAM_MODE = CameraMode.CombatMode;
            
            break;
        }
    }

    public void CameraFadeOut()
    {
        m_FadeEffectPlane.gameObject.SetActive(true);
        // Restarting at 1 takes the plane from transparent to opaque over about a second.
        _fadeTime = 1f;
        _FadeIn = false;
    }

    public void CameraFadeIn()
    {
        m_FadeEffectPlane.gameObject.SetActive(true);
        _fadeTime = 1f;
        _FadeIn = true;
    }

    public bool IsCameraFullyBlack()
    {
        // Allows a small margin: an alpha of 0.95 already counts as fully opaque.
        if (Mathf.Abs(1f - m_FadeEffectPlane.renderer.material.color.a) < 0.06f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SwitchOnBloodScreenEffect()
    {
        // Resets alpha to 1 on each call, so repeated hits restart the one-second flash.
        m_RedEffectPlane.gameObject.SetActive(true);
        m_RedEffectPlane.renderer.material.color = new Color(
            m_RedEffectPlane.renderer.material.color.r, m_RedEffectPlane.renderer.material.color.g, 
                m_RedEffectPlane.renderer.material.color.b, 1f);
    }
}

}
