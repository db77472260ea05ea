/*
 * On go(), records the current world position and local scale, then over 0.7 seconds interpolates
 * both toward ScrnPosition and ScrnScale. It then snaps to those values exactly and removes only
 * this component.
 */
using UnityEngine;
using System.Collections;

public class BOX_Position_Scale_Saver : MonoBehaviour 
{
	Vector3 pos;
	Vector3 scale;
	public Vector3 ScrnPosition = Vector3.forward*100;
	public Vector3 ScrnScale = new Vector3(1,1,0.1f);
	public void go()
	{
		pos = transform.position;
		scale = transform.localScale;
		StartCoroutine(MoveToScreen());
	}
	
	IEnumerator MoveToScreen()
	{
		// t starts at one frame's delta, so the first frame already moves.
		for (float t = Time.deltaTime, T = 0.7f; t < T; t += Time.deltaTime )
		{
			transform.position = Vector3.Lerp (pos, ScrnPosition, t/T);
			transform.localScale = Vector3.Lerp (scale, ScrnScale, t/T);
			yield return new WaitForEndOfFrame();
		}
		transform.position = ScrnPosition;
		transform.localScale = ScrnScale;
		Destroy(this);
	}
}
