/*
 * Sets the camera's orthographic size once on Awake from its aspect, using the landscape base size
 * when the aspect is 1 or wider and the portrait one otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[DisallowMultipleComponent]
public class AlvevanPushAdaptiveSize : MonoBehaviour {

    public float baseCamSizePortrait = 900;
    public float baseCamSizeLandscape = 550;

    void Awake()
	{
		Camera cam = GetComponent<Camera>();
        // For aspect 16/9, 4/3 × 550 / 1.778 gives 412.5; for aspect 9/16, 3/4 × 900 / 0.5625
        // gives 1200.
        cam.orthographicSize = cam.aspect >= 1.0f ? (4.0f/3.0f) * baseCamSizeLandscape / cam.aspect : 3.0f/4.0f * baseCamSizePortrait / cam.aspect;
	}
}
