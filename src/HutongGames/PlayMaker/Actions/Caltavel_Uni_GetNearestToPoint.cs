/*
 * Finds which listed object lies closest to point and stores its index and GameObject, once or
 * every frame; onlyXY ignores depth. An empty array logs an error and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Caltavel_UniAction")]
	public class Caltavel_Uni_GetNearestToPoint : FsmStateAction
	{
		public FsmGameObject[] objects;

		public FsmVector3 point;

		public FsmInt storeNum;

		public FsmGameObject storeGO;

		public FsmBool onlyXY;

		public FsmBool everyFrame;

		public override void OnEnter()
		{
			if (objects.Length == 0)
			{
				Debug.LogError("NullCountOfArray");
				Finish();
				return;
			}
			GetNearest();
			if (!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			GetNearest();
		}

		public void GetNearest()
		{
			Vector3 vector = objects[0].Value.transform.position - point.Value;
			if (onlyXY.Value)
			{
				vector.z = 0f;
			}
			float nearestDistance = vector.magnitude;
			storeNum.Value = 0;
			storeGO.Value = objects[0].Value;
			for (int i = 1; i < objects.Length; i++)
			{
				vector = objects[i].Value.transform.position - point.Value;
				if (onlyXY.Value)
				{
					vector.z = 0f;
				}
				// Strict less-than keeps the earliest index on ties, so two objects both 5 away
				// resolve to the first.
				if (vector.magnitude < nearestDistance)
				{
					nearestDistance = vector.magnitude;
					storeNum.Value = i;
					storeGO.Value = objects[i].Value;
				}
			}
		}
	}
}
