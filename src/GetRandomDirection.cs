/*
 * Stores in storeVector3 a random spawn point 300 units beyond the left or right edge of the
 * camera's half-width, at a random height kept 1.5 bounds half-heights inside the top and bottom,
 * with z taken from zPos.
 */
using HutongGames.PlayMaker;
using UnityEngine;

[ActionCategoryAttribute("Lornetra_Transform")]
public class GetRandomDirection : FsmStateAction
{
	public FsmOwnerDefault owner;
	public FsmVector3 storeVector3;
	public FsmFloat zPos;

	public override void OnEnter()
	{
		GameObject currentGameObj = Fsm.GetOwnerDefaultTarget(owner);
		Bounds currentGameObjBounds = Assets.Scripts.Lornetra.GetBoundsSize.Instance.GetBounds(currentGameObj.transform);

		float height = Camera.main.orthographicSize;
		float width = Camera.main.aspect * height + 300;
		float tempYPosValue = Random.Range(height - currentGameObjBounds.extents.y * 1.5f, -height + currentGameObjBounds.extents.y * 1.5f);
		float tempXPosValue = Random.value > 0.5f ? -width : width;

		storeVector3.Value = new Vector3(tempXPosValue, tempYPosValue, zPos.Value);

		Finish();
	}
}
