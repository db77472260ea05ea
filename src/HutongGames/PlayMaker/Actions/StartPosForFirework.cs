/*
 * Picks a random start point on a U-shaped path and stores it with depth z. The path runs down the
 * left side, round a lower-left quarter arc, along the bottom, round a lower-right arc and up the
 * right side. Each part's chance is its share of the path length, and the right half mirrors the
 * left.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Monster_Vector3")]
	[Tooltip("change to corr")]
	public class StartPosForFirework : FsmStateAction
	{
		[RequiredField]
		public FsmVector3 StoreVector;
		[RequiredField]
		public FsmFloat x;
		[RequiredField]
		public FsmFloat y;
		[RequiredField]
		public FsmFloat l;
		[RequiredField]
		public FsmFloat z;

		public override void OnEnter()
		{
			// Path length with the arcs taken as 2*l each, then the side and arc shares
			// of it.
			float pathLength = x.Value + y.Value * 2f + l.Value * 4;
			float sideShare = y.Value / pathLength;
			float arcShare = l.Value * 2f / pathLength;
			float pick = Random.value;
			float fx, fy;
			if (pick < sideShare)
			{
				// The left side lies at x = -x/2 - l and runs from -0.5y at pick 0 down to -1.5y,
				// where the arc starts.
				fx = -x.Value / 2f - l.Value;
				fy = -pick / sideShare * y.Value - y.Value * 0.5f;
			}
			else if (pick >= sideShare && pick < sideShare + arcShare)
			{
				float alongArc = (pick - sideShare) / arcShare;
				// Maps the arc share onto 0..90 degrees.
				float cos = Mathf.Cos(alongArc * Mathf.PI / 2);
				float sin = Mathf.Sqrt(1 - cos * cos);
				// alongArc 0 gives the side's lower end (-x/2 - l, -1.5y), and 1 gives the
				// bottom's left end (-x/2, -1.5y - l).
				fx = -x.Value / 2f - l.Value - l.Value * cos + l.Value;
				fy = -y.Value * 1.5f - l.Value * sin;
                
			}
			else if (pick < 1 - sideShare - arcShare)
			{
				fy = -y.Value * 1.5f - l.Value;
				// The bottom's share is what the two sides and arcs leave: with x 4, y 2 and l 1,
				// each side and each arc has 1/6 and the bottom 1/3.
				float alongBottom = (pick - sideShare - arcShare) / (1 - 2 * sideShare - 2 * arcShare);
				fx = -x.Value / 2f + alongBottom * x.Value;
			}
			else if (pick < 1 - sideShare)
			{
				// The mirrored pick reuses the left arc formula, and then x is negated.
				pick = 1 - pick;

				float alongArc = (pick - sideShare) / arcShare;
				float cos = Mathf.Cos(alongArc * Mathf.PI / 2);
				float sin = Mathf.Sqrt(1 - cos * cos);
				fx = -x.Value / 2f - l.Value - l.Value * cos + l.Value;
				fy = -y.Value * 1.5f - l.Value * sin;
				fx = -fx;
                
			}
			else
			{
				fx = x.Value / 2f + l.Value;
				pick = 1 - pick;
				fy = -pick / sideShare * y.Value - y.Value * 0.5f;
			}
			StoreVector.Value = new Vector3(fx, fy, z.Value);
			Finish();
		}

	}
}
