/*
 * On Start, puts the stored push banner texture on this object's renderer, if it has one.
 */
using UnityEngine;

public class AlvevanPushGetTexure : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		Renderer rnd = gameObject.GetComponent<Renderer>();
		if(rnd != null)
		{
			// The shared material is changed, so every renderer using that material shows the
			// banner.
			rnd.sharedMaterial.mainTexture = ZalteRex.Services.Push.PushNotificationState.banner;
		}
	}
}
