using System.Collections;
using Alvevan.Effects;
using UnityEngine;

/// <summary>
/// Fades the whole screen to black and back: a quad just in front of the main camera whose alpha
/// runs to 1 (Out modes) or to 0 (In modes) over the given time. In and Out start from clear or
/// covered; the Continued modes start from the current alpha, so a fade cut off midway goes on
/// without a jump. Kept across scenes, so a fade begun in one scene can end in the next.
/// </summary>
public class MgScreenFaderController : GlobalSingletonBehaviour<MgScreenFaderController>
{
	GameObject _overlay;
	Material _material;
	float _alpha;

	public static void Run(CyreDorFadingMode mode, float time)
	{
		instance.Fade(mode, time);
	}

	void Fade(CyreDorFadingMode mode, float time)
	{
		var fadeIn = mode == CyreDorFadingMode.In || mode == CyreDorFadingMode.InContinued;
		var continued = mode == CyreDorFadingMode.InContinued || mode == CyreDorFadingMode.OutContinued;
		StopAllCoroutines();
		StartCoroutine(FadeRoutine(continued ? _alpha : (fadeIn ? 1f : 0f), fadeIn ? 0f : 1f, time));
	}

	IEnumerator FadeRoutine(float from, float to, float time)
	{
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			SetAlpha(Mathf.Lerp(from, to, t / time));
			yield return null;
		}
		SetAlpha(to);
	}

	void SetAlpha(float alpha)
	{
		_alpha = alpha;
		_material.color = new Color(0f, 0f, 0f, alpha);
		_overlay.SetActive(alpha > 0f);
	}

	protected override void DoAwake()
	{
		var mesh = new Mesh();
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
		mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		mesh.triangles = new[] { 0, 1, 2, 2, 3, 0 };

		_overlay = new GameObject("ScreenFaderOverlay");
		_overlay.transform.parent = transform;
		_overlay.AddComponent<MeshFilter>().mesh = mesh;
		_material = new Material(Shader.Find("Sprites/Default"));
		// Drawn after everything else.
		_material.renderQueue = 5000;
		_overlay.AddComponent<MeshRenderer>().material = _material;
		SetAlpha(0f);
	}

	void LateUpdate()
	{
		var camera = Camera.main;
		if (!_overlay.activeSelf || camera == null)
			return;
		// Just past the near plane, the size of the view there.
		var distance = camera.nearClipPlane + 0.01f;
		var height = camera.orthographic ? 2f * camera.orthographicSize : 2f * distance * Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
		var cameraTransform = camera.transform;
		_overlay.transform.position = cameraTransform.position + cameraTransform.forward * distance;
		_overlay.transform.rotation = cameraTransform.rotation;
		_overlay.transform.localScale = new Vector3(height * camera.aspect, height, 1f);
	}
}
