/*
 * Enlarges the target's BoxCollider so its x and y extents, after the object's local scale, reach
 * at least minSize; z and sides that are already large enough stay as they are.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOXES")]
	public class BOXES_CorrectBoxCollSize : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		public FsmFloat minSize;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
			BoxCollider component = ownerDefaultTarget.GetComponent<BoxCollider>();
			Vector3 vector = component.size;
			// For example, size.x 0.5 with localScale.x 2 and minSize 2 gives 1, which is below 2,
			// so size.x becomes 2 / 2 = 1.
			if (vector.x * ownerDefaultTarget.transform.localScale.x < minSize.Value)
			{
				vector.x = minSize.Value / ownerDefaultTarget.transform.localScale.x;
			}
			if (vector.y * ownerDefaultTarget.transform.localScale.y < minSize.Value)
			{
				vector.y = minSize.Value / ownerDefaultTarget.transform.localScale.y;
			}
			component.size = vector;
			Finish();
		}
	}
}
