/*
 * Plays the click sound from Resources through ScenarioUtils and, when NeedToBounce is set, plays
 * the parent's Animation if it is not already running; then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_GameObject")]
	public class MouseClickAct : FsmStateAction
	{
	    public FsmOwnerDefault owner;
		public FsmBool NeedToBounce;
		
		
		public override void OnEnter()
		{
			
			GameObject thisGo = Fsm.GetOwnerDefaultTarget(owner);
			
			AudioClip click = Resources.Load("Sounds/Click") as AudioClip;
			// The sound is skipped during the first second after the level loads.
			if(click != null && Time.timeSinceLevelLoad > 1)
			{
                ScenarioUtils.PlaySound(click, 1.0f);
			}
			
			// When bouncing is requested, the object must have a parent, because the parent is
			// read before its Animation is checked.
			if (thisGo != null && NeedToBounce.Value && thisGo.transform.parent.GetComponent<Animation>() != null && !thisGo.transform.parent.GetComponent<Animation>().isPlaying)
				thisGo.transform.parent.GetComponent<Animation>().Play();
			
			Finish();
		}
		
	}
}
