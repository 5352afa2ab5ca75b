/*
 * Fades a light from white to black over a set time, then switches it and its object off.
 * StartFlash begins a flash, and UpdateFlash must be called each frame to advance it.
 */
using UnityEngine;

public class SlopeLightScript : MonoBehaviour 
{
    private new Light light;
    private float flashDelay;
    private float flashTimer;

    public void StartFlash(float pFlashDelay)
    {
        if(light == null)
        {
			light = gameObject.light;
        }

        flashDelay = pFlashDelay;

        flashTimer = pFlashDelay;

		light.enabled = true;
		gameObject.SetActive(true);
    }

    public bool UpdateFlash()
    {
        flashTimer -= Time.deltaTime;

        if(flashTimer > 0)
        {
            float lRatio = 1f - (flashTimer / flashDelay);
            // Brightness is 1 minus the squared elapsed fraction, so halfway through it is 1 -
            // 0.25 = 0.75.
            float lColorPower = (-lRatio * lRatio) + 1f;

            light.color = new Color(lColorPower, lColorPower, lColorPower);

            return true;
        }

		light.color = new Color(0f, 0f, 0f);
		light.enabled = false;
		gameObject.SetActive(false);

        return false;
    }
}
