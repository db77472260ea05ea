using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	/// <summary>
	/// Picks a random point on a U-shaped path: left side, lower-left quarter arc, bottom edge,
	/// lower-right arc, right side, chosen by share of total length.
	/// </summary>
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
			// Path length with the arcs taken as 2*l each; f2 and f3 are the side and arc shares
			// of it.
			float f1 = x.Value + y.Value * 2f + l.Value * 4;
			float f2 = y.Value / f1;
			float f3 = l.Value * 2f / f1;
			float f4 = Random.value;
			float fx, fy;
			if (f4 < f2)
			{
				fx = -x.Value / 2f - l.Value;
				fy = -f4 / f2 * y.Value - y.Value * 0.5f;
			}
			else if (f4 >= f2 && f4 < f2 + f3)
			{
				float l1 = (f4 - f2) / f3;
				// Maps the arc share onto 0..90 degrees; m2 is the matching sine.
				float m1 = Mathf.Cos(l1 * Mathf.PI / 2);
				float m2 = Mathf.Sqrt(1 - m1 * m1);
				fx = -x.Value / 2f - l.Value - l.Value * m1 + l.Value;
				fy = -y.Value * 1.5f - l.Value * m2;
                
			}
			else if (f4 < 1 - f2 - f3)
			{
				fy = -y.Value * 1.5f - l.Value;
				float f5 = (f4 - f2 - f3) / (1 - 2 * f2 - 2 * f3);
				fx = -x.Value / 2f + f5 * x.Value;
			}
			else if (f4 < 1 - f2)
			{
				// Mirrors the value so the right arc reuses the left arc formula, then x is
				// negated.
				f4 = 1 - f4;

				float l1 = (f4 - f2) / f3;
				float m1 = Mathf.Cos(l1 * Mathf.PI / 2);
				float m2 = Mathf.Sqrt(1 - m1 * m1);
				fx = -x.Value / 2f - l.Value - l.Value * m1 + l.Value;
				fy = -y.Value * 1.5f - l.Value * m2;
				fx = -fx;
                
			}
			else
			{
				fx = x.Value / 2f + l.Value;
				f4 = 1 - f4;
				fy = -f4 / f2 * y.Value - y.Value * 0.5f;
			}
			StoreVector.Value = new Vector3(fx, fy, z.Value);
			Finish();
		}

	}
}
