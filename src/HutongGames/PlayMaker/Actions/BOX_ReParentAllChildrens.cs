/*
 * Moves every child of the target under NewParent; setting Transform.parent keeps each child's
 * world placement.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("BOX_GameObject")]
	public class BOX_ReParentAllChildrens : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmGameObject NewParent;

		public override void OnEnter()
		{
			GameObject ownerDefaultTarget = Fsm.GetOwnerDefaultTarget(gameObject);
			if (ownerDefaultTarget.transform.childCount > 0)
			{
				// Iterates from the last index down because each move removes a child and shifts
				// the indices after it.
				for (int i = ownerDefaultTarget.transform.childCount - 1; i >= 0; i--)
				{
					Transform child = ownerDefaultTarget.transform.GetChild(i);
					child.transform.parent = NewParent.Value.transform;
				}
			}
			Finish();
		}
	}
}
