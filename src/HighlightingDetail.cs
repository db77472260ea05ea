/*
 * Switches this renderer's material to an outline shader with zero texture influence and outline
 * size, then pulses its color between two greens.
 */
using UnityEngine;

public class HighlightingDetail : MonoBehaviour
{

	
	private Material _mat;
	
	private float _time;
	
	private string _silhouetteShader;

	private Color _basecolor;
	private readonly Color _green = new Color(0.2627451f, 0.84705883f, 0.2627451f, 0.56f);
	private readonly Color _darkGreen = new Color(0f, 0.3f, 0f, 0.6f);

	// Use this for initialization
	void Start ()
	{
		_silhouetteShader = "Custom/OutlineShader2";
		// Reading .material gives this renderer its own material instance, so the shader and color
		// changes do not reach other renderers.
		_mat = GetComponent<Renderer>().material;
		
		_mat.shader = Shader.Find(_silhouetteShader);

		_basecolor = _mat.color;

		_mat.color = _green;

		_mat.SetFloat ("_TexInfluence",0.0f);
		_mat.SetFloat ("_OutlineSize",0.0f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		_time += Time.deltaTime;
		// The pulse period is 2 seconds for the first 5 seconds and 1 second after that; e.g. at
		// _time 1 the first blend reaches full dark green.
		var lerpFirst = Color.Lerp (_green, _darkGreen, Mathf.Abs (Mathf.Sin(_time*Mathf.PI/2)));
		
		var lerpSecond = Color.Lerp (_green, _darkGreen, Mathf.Abs (Mathf.Sin(_time*Mathf.PI)));
		
		_mat.color = _time < 5.0f ? lerpFirst : lerpSecond;
	}
}
