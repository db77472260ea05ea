using UnityEngine;

/// <summary>
/// Makes a letter's shadow blink: its colour's alpha pulses once a second until the component is
/// removed, which restores the colour.
/// </summary>
public class Shadow_Blink : MonoBehaviour
{
	private const float Period = 1f;

	private Material _mat;
	private Color _baseColor;
	private float _time;

	private void Start()
	{
		_mat = GetComponent<Renderer>().material;
		_baseColor = _mat.color;
	}

	private void Update()
	{
		_time += Time.deltaTime;
		var color = _baseColor;
		color.a = _baseColor.a * (0.5f + 0.5f * Mathf.Cos(_time * 2f * Mathf.PI / Period));
		_mat.color = color;
	}

	private void OnDestroy()
	{
		if (_mat != null)
			_mat.color = _baseColor;
	}
}
