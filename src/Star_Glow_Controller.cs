using UnityEngine;

public class Star_Glow_Controller : MonoBehaviour {
	private Material mat;
	private Color c;
	public float speedRotate;
	public float Period;
	private float time;
	void Start ()
	{
		mat = GetComponent<Renderer> ().material;
		c = mat.color;
		time = Time.timeSinceLevelLoad;
	}
		
	void Update ()
	{
		float dTime = Time.deltaTime;
		float time1 = Time.timeSinceLevelLoad-time;
		transform.Rotate (Vector3.back * dTime * speedRotate);
		// Alpha follows |sin|, going from 0 to 1 and back to 0 once per Period.
		mat.color = new Color (c.r, c.g, c.b, Mathf.Abs(Mathf.Sin(time1%Period/Period*Mathf.PI)));
	}
}
