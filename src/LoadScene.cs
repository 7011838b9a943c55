/*
 * Loading screen. It reads the level index saved as LevelToLoad, loads that scene asynchronously,
 * and spins the Wheel and Light children in opposite directions while it waits.
 */
using UnityEngine;
using System.Collections;

public class LoadScene : MonoBehaviour
{

    /// <summary>
    /// Indexed by the saved LevelToLoad: 0 is MainMenu and 1 is L1_world_3. Any other value throws
    /// when indexing.
    /// </summary>
    private string[] _LevelName = { "MainMenu", "L1_world_3" };
    private int m_SceneToLoad;

    Transform m_Light;
    Transform m_Wheel;
    float m_WheelRot = 0.0f;
    float m_LightRot = 0.0f;

    // Use this for initialization
    void Start()
    {
        m_Light = transform.FindChild("Light");
        m_Wheel = transform.FindChild("Wheel");

        m_SceneToLoad = SingleTon<SaveManager>.Instance.GetInt("LevelToLoad");
        StartCoroutine(LoadLevel());
    }

    // Update is called once per frame
    void Update()
    {
        // Both turn at 15 degrees per second, the wheel clockwise and the light counter-clockwise.
        m_WheelRot -= 15 * Time.deltaTime;
        m_Wheel.eulerAngles = new Vector3(0.0f, 0.0f, m_WheelRot);

        m_LightRot += 15 * Time.deltaTime;
        m_Light.eulerAngles = new Vector3(0.0f, 0.0f, m_LightRot);
    }

    IEnumerator LoadLevel()
    {
        AsyncOperation asyncOperation = Application.LoadLevelAsync(_LevelName[m_SceneToLoad]);
        // Yielding the AsyncOperation resumes this coroutine only after the load finishes.
        yield return asyncOperation;
        Debug.Log("Asyncc progress " + asyncOperation.progress);
    }
}
