/*
 * Switches scene fog to enableFog for this camera's render only, then restores the earlier
 * setting.
 */
using UnityEngine;

public class Foggy : MonoBehaviour {
	
    [SerializeField]
    private bool enableFog = true;
    private bool previousFogState;

    void OnPreRender()
    {
		previousFogState = RenderSettings.fog;
		RenderSettings.fog = enableFog;
    }

    void OnPostRender()
    {
		RenderSettings.fog = previousFogState;
    }
}
