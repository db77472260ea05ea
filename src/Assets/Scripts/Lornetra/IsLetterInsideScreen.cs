/*
 * Every frame, tests whether the owner's x position lies strictly within the orthographic camera's
 * half-width, inset by the owner's bounds half-width on each side; once it does, sends sendEvent
 * to eventTarget and finishes. Only x is checked.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace Assets.Scripts.Lornetra
{
	public class IsLetterInsideScreen : FsmStateAction
	{
		public FsmOwnerDefault owner;
		public FsmBool isInside;

		public FsmEventTarget eventTarget;
		public FsmEvent sendEvent;

		public override void OnEnter()
		{
			CheckIsLetterInsideScreen();
		}

		public override void OnUpdate()
		{
			CheckIsLetterInsideScreen();
		}

		private void CheckIsLetterInsideScreen()
		{
			GameObject currentDetail = Fsm.GetOwnerDefaultTarget(owner);

			float height = Camera.main.orthographicSize;
			float width = Camera.main.aspect * height;

			Vector3 detailPos = currentDetail.transform.position;
			Bounds detailBounds = GetBoundsSize.Instance.GetBounds(currentDetail.transform);

			// With half-width 1000 and extents.x 100 the accepted range is (-900, 900).
			float widthMaxValue = width - detailBounds.extents.x;
			float widthMinValue = -width + detailBounds.extents.x;

			if (detailPos.x < widthMaxValue && detailPos.x > widthMinValue)
			{
				Fsm.Event(eventTarget, sendEvent);
				Finish();
			}
		}
	}
}
