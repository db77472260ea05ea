/*
 * Spins the object about the view axis at speedRotate degrees per second. It also pulses the
 * material alpha from 0 up to 1 and back every Period seconds.
 */
using UnityEngine;

public class Star_Glow_Controller : MonoBehaviour {
	private Material mat;
	private Color baseColor;
	public float speedRotate;
	public float Period;
	private float startTime;
	void Start ()
	{
		mat = GetComponent<Renderer> ().material;
		baseColor = mat.color;
		startTime = Time.timeSinceLevelLoad;
	}
		
	void Update ()
	{
		float dTime = Time.deltaTime;
		float elapsed = Time.timeSinceLevelLoad-startTime;
		transform.Rotate (Vector3.back * dTime * speedRotate);
		// For example, Period 2 and elapsed 0.5 give an alpha of |sin(π/4)|, about 0.71.
		mat.color = new Color (baseColor.r, baseColor.g, baseColor.b, Mathf.Abs(Mathf.Sin(elapsed%Period/Period*Mathf.PI)));
	}
}
