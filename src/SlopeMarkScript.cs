/*
 * Applies the same timed fade as the light, but to the alpha of the renderer's material, peaking
 * at 0.6 and ending with the renderer and object disabled.
 */
using UnityEngine;

public class SlopeMarkScript : MonoBehaviour 
{
    private Material material;
    private float flashDelay;
    private float flashTimer;

    public void StartFlash(float pFlashDelay)
    {
        if(material == null)
        {
			material = renderer.material;
        }

        flashDelay = pFlashDelay;

        flashTimer = pFlashDelay;

		renderer.enabled = true;
		gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns true while fading; once the timer runs out it hides the mark and returns false. A
    /// zero delay skips the division and ends on the first call.
    /// </summary>
    public bool UpdateFlash()
    {
        flashTimer -= Time.deltaTime;

        if(flashTimer > 0)
        {
            float lRatio = 1f - (flashTimer / flashDelay);
            float lColorPower = (-lRatio * lRatio) + 1f;
            
			// Halfway through, alpha is (1 - 0.25) * 0.6 = 0.45.
			material.color = new Color(1f, 1f, 1f, lColorPower * 0.6f);

            return true;
        }

		material.color = new Color(1f, 1f, 1f, 0f);
		renderer.enabled = false;
		gameObject.SetActive(false);

        return false;
    }
}
