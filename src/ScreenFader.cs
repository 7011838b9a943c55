using UnityEngine;
using System.Collections;
 
/// <summary>
/// Full-screen GUITexture overlay that clears at scene start and can fade to black or to any
/// colour.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public 	float fadeSpeed 			= 1.5f;          
    private bool sceneStarting 			= true;     

    void Awake()
    {
        // Set the texture so that it is the the size of the screen and covers it.
        guiTexture.pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }
     
    void Update()
    {
        // If the scene is starting...
        if(sceneStarting)
            // ... call the StartScene function.
            StartScene();
    }

    /// <summary>
    /// Each call closes fadeSpeed*deltaTime of the remaining gap, so alpha only approaches zero;
    /// StartScene stops at 0.05. At 1.5 and 60 fps each frame closes 2.5%.
    /// </summary>
    public void FadeToClear()
    {
        // Lerp the colour of the texture between itself and transparent.
        guiTexture.color = Color.Lerp(guiTexture.color, Color.clear, fadeSpeed * Time.deltaTime);
    }
    
    public void FadeToBlack()
    {
        // Lerp the colour of the texture between itself and black.
        guiTexture.color = Color.Lerp(guiTexture.color, Color.black, fadeSpeed * Time.deltaTime);
    }

    public IEnumerator Fade(float time, Color fadeColor)
	{
		guiTexture.enabled = true;

		Color color = guiTexture.color;
		float t = 0;
		// A time of 0 makes the rate infinite, so the fade completes in one frame.
		float rate = 1.0f / time;
		
		while (t < 1.0f)
		{
			t += rate * Time.deltaTime;
			guiTexture.color = Color.Lerp (color, fadeColor, t);

			// The overlay stops drawing near the end of a fade to clear.
			if (guiTexture.color.a <= 0.05f && fadeColor == Color.clear)
			{
				guiTexture.enabled = false;
			}

			yield return null;
		}
		guiTexture.color = fadeColor;
	}

    public void StartScene()
    {
        // Fade the texture to clear.
        FadeToClear();
         
        // If the texture is almost clear...
        if(guiTexture.color.a <= 0.05f)
        {
            // ... set the colour to clear and disable the GUITexture.
            guiTexture.color = Color.clear;
            guiTexture.enabled = false;
         
            // The scene is no longer starting.
            sceneStarting = false;
        }
    }

    
    /// <summary>
    /// Call this every frame until the screen is dark. It loads scene index 0, not the current
    /// scene.
    /// </summary>
    public void EndScene()
    {
        // Make sure the texture is enabled.
        guiTexture.enabled = true;
         
        // Start fading towards black.
        FadeToBlack();
         
        // If the screen is almost black...
        if(guiTexture.color.a >= 0.95f)
            // ... reload the level.
			Application.LoadLevel(0);
    }
}
