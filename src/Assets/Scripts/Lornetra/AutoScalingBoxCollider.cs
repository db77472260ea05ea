/*
 * Scales up small box colliders below the FSM owner. OnEnter walks every descendant depth-first,
 * and for each one that has a BoxCollider passing the size test it multiplies that collider's size
 * by scaleCoof, then finishes the action in the same frame. The owner's own collider is not
 * visited.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	[ActionCategoryAttribute("Lornetra_Boxes")]
	public class AutoScalingBoxCollider : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmFloat scaleCoof;

		private GameObject _owner;
		private const int xMaxValue = 500;
		private const int yMaxValue = 500;

		public override void OnEnter()
		{
			_owner = Fsm.GetOwnerDefaultTarget(owner);
			CheckChildRecursively(_owner);
			Finish();
		}

		/// <summary>
		/// True when the collider's x and y sizes are both under 500, or one is under 1000 while
		/// the other is under 500; for example (800, 300) passes and (800, 800) does not.
		/// </summary>
		private bool IsNeededToIncrease(GameObject currentDetail)
		{
			bool isNeed = false;
			int xValue = xMaxValue;
			int yValue = yMaxValue;
			BoxCollider currentBC = currentDetail.GetComponent<BoxCollider>();


			if (currentBC.size.x < xValue && currentBC.size.y < yValue)
			{
				isNeed = true;
			}
			else if (currentBC.size.x < xValue * 2 && currentBC.size.y < yValue)
			{
				isNeed = true;
				xValue *= 2;
			}
			else if (currentBC.size.x < xValue && currentBC.size.y < yValue * 2)
			{
				isNeed = true;
				yValue *= 2;
			}

			return isNeed;
		}

        private void IncreaseBoxCollider(GameObject currentDetail)
        {
            BoxCollider currentBC = currentDetail.GetComponent<BoxCollider>();
            currentBC.size *= scaleCoof.Value;
        }

        private void CheckChildRecursively(GameObject parent)
        {
            foreach (Transform detail in parent.transform)
            {
                if ((detail.gameObject.GetComponent<BoxCollider>() != null) && (IsNeededToIncrease(detail.gameObject)))
                {
                    IncreaseBoxCollider(detail.gameObject);
                }

                CheckChildRecursively(detail.gameObject);
            }
        }
	}
}
