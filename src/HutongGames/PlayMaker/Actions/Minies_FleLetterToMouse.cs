/*
 * Detaches the owner and flies it at constant speed to the target's position plus deltaP. The goal
 * is re-read each frame, so a moving target is followed. Scale is blended from the start scale
 * toward scaleTo by the share of the initial distance still left.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Minies")]
	public class Minies_FleLetterToMouse : FsmStateAction
	{


		public FsmOwnerDefault owner;

		public FsmGameObject target;

		public FsmVector3 deltaP;
		public FsmVector3 scaleTo;
		public FsmFloat speed;
		
		private GameObject go;
		
		private float distance;
		private Vector3 startScale;
		
		public override void OnEnter()
		{
			
			go = Fsm.GetOwnerDefaultTarget(owner);
			go.transform.parent = null;
			startScale = go.transform.localScale;
			
			Vector3 tGoal = target.Value.transform.position+deltaP.Value;
			distance = (tGoal-go.transform.position).magnitude;
			
		}
		
		public override void OnUpdate()
		{
			
			Vector3 tGoal = target.Value.transform.position+deltaP.Value;
			Vector3 curPos = go.transform.position;
			
			// 1 at the start and 0 at the goal; for example, with 50 of 200 units left, scale is
			// scaleTo plus a quarter of (start − scaleTo). It can exceed 1 if the target moves
			// away.
			float flyValue = (tGoal-curPos).magnitude/distance;
			
			go.transform.localScale = scaleTo.Value + (startScale-scaleTo.Value)*flyValue;
			
			Vector3 delta = (tGoal-curPos);
			
			// When the remaining gap fits in one step, the object snaps to the goal instead of
			// overshooting, and only then does the action finish.
			if ( Mathf.Abs(delta.magnitude) > speed.Value*Time.deltaTime )
			{
				delta /= delta.magnitude;
				delta *= Time.deltaTime*speed.Value;
				
				go.transform.position +=delta;
			}
			else
			{
				go.transform.position = tGoal;
				go.transform.localScale = scaleTo.Value;

				Finish();
				
			}
		}
	}
}
