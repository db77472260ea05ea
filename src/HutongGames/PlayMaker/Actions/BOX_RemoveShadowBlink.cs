/*
 * Undoes BOX_AddShadowBlink: it destroys every Shadow_Blink that GetComponentsInChildren finds
 * under ParentShadow when isLetter is set, and otherwise every HighlightingDetail.
 */
using UnityEngine;
 
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	 
	public class BOX_RemoveShadowBlink : FsmStateAction
	{
		public FsmGameObject ParentShadow;
		public FsmBool isLetter;
		public override void OnEnter()
		{
			if (isLetter.Value)
			{
				foreach (var script in ParentShadow.Value.GetComponentsInChildren<Shadow_Blink>())
				{
					Object.Destroy(script);
				}
			}
			else
			{

				foreach (var script in ParentShadow.Value.GetComponentsInChildren<HighlightingDetail>())
				{
					Object.Destroy(script);
				}
			}
			Finish();
		}
	}
}
