/*
 * Splits speed spd into X and Y velocity parts aimed from the owner toward point, ignoring z, and
 * stores them in Xspd and Yspd.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Monster_GameObject")]
    public class RandomSpeed4Firework : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmVector3 point;
        public FsmFloat spd;
        public FsmFloat Xspd;
        public FsmFloat Yspd;

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            var pos = go.transform.position;
            var trg = point.Value;
            trg -= pos;
            trg.z = 0;
            float curSpeed = spd.Value;
            float trgx = trg.x;
            float trgy = trg.y;
            // Example: an offset of (3, 4) with spd 10 gives length 5, Xspd 6 and Yspd 8. A zero
            // offset gives 0/0, which is NaN for floats.
            float length = Mathf.Sqrt(trgx*trgx + trgy*trgy);

            float VelocityImX = curSpeed * trgx / length;
            float VelocityImY = curSpeed * trgy / length;
            
            Xspd.Value = VelocityImX;
            Yspd.Value = VelocityImY;

            Finish();
        }
    }
}
