using UnityEngine;

/// <summary>
/// Each frame, disables the Looker components on both eyes while the given Animation plays and
/// enables them again when it stops.
/// </summary>
public class DisableLookers : MonoBehaviour
{
	public GameObject goWithAnimation;
	public GameObject leftEye, rightEye;
	void Update ()
	{
		if(goWithAnimation.GetComponent<Animation>().isPlaying)
		{
			leftEye.GetComponent<Looker>().enabled = false;
			rightEye.GetComponent<Looker>().enabled = false;
		}
		else
		{
			leftEye.GetComponent<Looker>().enabled = true;
			rightEye.GetComponent<Looker>().enabled = true;
		}
	}
}
