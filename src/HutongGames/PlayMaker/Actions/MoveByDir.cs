/*
 * Each frame, moves the owner by the speed vector per second and, when rotateTo is non-zero,
 * rotates it by rotateTo degrees per second as Euler angles; it never calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("Caltavel_UniAction")]
	
	public class MoveByDir : FsmStateAction
	{
		
		public FsmOwnerDefault owner;
		
		public FsmVector3 speed;
		
		GameObject go;
		
		public FsmVector3 rotateTo;
		
		
		public override void OnEnter()
		{
			go = Fsm.GetOwnerDefaultTarget(owner);
		}
		
		public override void OnUpdate()
		{
			go.transform.position += speed.Value*Time.deltaTime;
			if(rotateTo.Value != Vector3.zero)
			{
				go.transform.Rotate(rotateTo.Value*Time.deltaTime);
			}
		}
	}
}
