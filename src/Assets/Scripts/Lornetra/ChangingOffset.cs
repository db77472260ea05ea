/*
 * Writes a target position for the owner into posWithOffset: its current position with z forced to
 * -8500. On screens with aspect above 1.5, and only when the owner's bounds extents are under 150
 * on both axes, it also multiplies bigScaleValue by increaseCoof and shifts the target by (-100,
 * 100, 0), which it stores in offset.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	[ActionCategoryAttribute("Lornetra_Boxes")]
	public class ChangingOffset : FsmStateAction
	{
		public FsmOwnerDefault currentDetail;
		public FsmVector3 offset = Vector3.zero;
		public FsmVector3 posWithOffset;
		public FsmVector3 bigScaleValue;
		public FsmFloat increaseCoof;

		private GameObject _currentDetail;

		private const int xMaxValue = 150;
		private const int yMaxValue = 150;
		private const int maxZpos = -8500;

		public override void OnEnter()
		{
			_currentDetail = Fsm.GetOwnerDefaultTarget(currentDetail);
			Vector3 tempDetail = _currentDetail.transform.position;
			tempDetail.z = maxZpos;

			posWithOffset.Value = tempDetail;
			if (Camera.main.aspect > 1.5f)
			{
				if (IsNeededToIncrease(_currentDetail))
				{
					IncreaseParamsOfDetail(_currentDetail);
				}
			}

			Finish();
		}

        private bool IsNeededToIncrease(GameObject currentDetail)
        {
            bool isNeed = false;
            Bounds currentBounds = GetBoundsSize.Instance.GetBounds(_currentDetail.transform);

            if (currentBounds.extents.x < xMaxValue && currentBounds.extents.y < yMaxValue)
            {
                isNeed = true;
            }

            return isNeed;
        }

        private void IncreaseParamsOfDetail(GameObject currentDetail)
        {
            // Multiplies the stored FSM value in place, so with increaseCoof 1.2 two entries give
            // 1.44 times the original.
            bigScaleValue.Value *= increaseCoof.Value;
            offset.Value = new Vector3(-100, 100, 0);
            Vector3 tempDetail = currentDetail.transform.position;
            tempDetail.z = maxZpos;
            posWithOffset.Value = tempDetail + offset.Value;
        }
	}
}
