/*
 * Scrolls the owner's main texture offset each frame by the two speeds and folds each component
 * back by one when it leaves [−1, 1].
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class MoverFor_UV_Coords:FsmStateAction
	{
		public FsmOwnerDefault owner;
		
		GameObject go;
		
		public FsmFloat xspd;
		public FsmFloat yspd;
		
		public FsmBool ForSecond = false;
		
		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(owner);
			// An owner without a main texture finishes at once, so no update runs.
			if(!go.GetComponent<Renderer>().material.mainTexture)
			{
				Debug.Log("Wrond GObj, Can't Move");
				Finish();
			}
		}
		
		public override void OnUpdate()
		{
			// A multiplier of 1 makes the speeds per frame; ForSecond makes them per second.
			float time = 1;
			if(ForSecond.Value)
			{
				time = Time.deltaTime;
			}
			go.transform.GetComponent<Renderer>().material.mainTextureOffset -= new Vector2(xspd.Value, yspd.Value) * time;
			Vector2 offset = go.transform.GetComponent<Renderer>().material.mainTextureOffset;
			// For example, 1.2 becomes 0.2 and −1.1 becomes −0.1; on a repeating texture, shifting
			// by a whole unit leaves the image unchanged.
			if(offset.x > 1)
			{
				 offset.x = offset.x - 1;
			}
			if (offset.x< -1)
			{
				offset.x = offset.x + 1;
			}
			
			if(offset.y > 1)
			{
				 offset.y = offset.y - 1;
			}
			if (offset.y< -1)
			{
				offset.y = offset.y + 1;
			}
			go.transform.GetComponent<Renderer>().material.mainTextureOffset = offset;
		}
		
		
		
	}
}
