/*
 * Scrolls every child of the owner each frame while isGo is true: left along x at speedX when
 * isLeftFly is set, otherwise down along y at speedY. A child whose local coordinate falls below
 * minX is moved forward by xSize, so the children recycle into a looping strip.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class Caltavel_Parallax : FsmStateAction
	{
		public FsmOwnerDefault owner;

		public FsmFloat speedX;

		public FsmFloat speedY;

		public FsmFloat minX;

		public FsmFloat xSize;

		public FsmBool isGo = true;

		public FsmBool isLeftFly = true;

		private GameObject _go;

		public override void OnEnter()
		{
			_go = base.Fsm.GetOwnerDefaultTarget(owner);
		}

		public override void OnUpdate()
		{
			if (isGo.Value)
			{
				float step = ((!isLeftFly.Value) ? (speedY.Value * Time.deltaTime) : (speedX.Value * Time.deltaTime));
				Vector3 offset = ((!isLeftFly.Value) ? new Vector3(0f, step, 0f) : new Vector3(step, 0f, 0f));
				for (int i = 0; i < _go.transform.childCount; i++)
				{
					Transform child = _go.transform.GetChild(i);
					child.position -= offset;
					if (isLeftFly.Value)
					{
						Vector3 localPosition = child.localPosition;
						if (localPosition.x < minX.Value)
						{
							// For example, with minX -10 and xSize 20, a child reaching local x
							// -10.1 jumps 20 units along world x.
							child.position += new Vector3(xSize.Value, 0f, 0f);
						}
					}
					else if (child.localPosition.y < minX.Value)
					{
						child.position += new Vector3(0f, xSize.Value, 0f);
					}
				}
			}
		}
	}
}
