/*
 * Poses the owner's animation at the point matching PosBobruisk's place within the current item:
 * the position's fraction of SizeItem, scaled by the clip length, is set on every update.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{

	[ActionCategory("Screen")]
	public class Screen_SetAnimTime : FsmStateAction
	{

		public FsmOwnerDefault gameObject;
        public FsmFloat SizeItem;
        public FsmFloat PosBobruisk;
        public FsmString animName;

        
        private Animation anim;
        private float length;
        private AnimationState state;



        public override void OnEnter()
		{
			anim = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Animation>();
			state = anim[animName.Value];
			length = state.length;
		}

		public override void OnUpdate()
		{
			// C# % keeps the sign, so with size 100 a position of -30 gives -0.3 of the clip,
			// which the loop moves to 0.7.
			var animTime = PosBobruisk.Value % SizeItem.Value / SizeItem.Value * length;
			while (animTime < 0f)
			{
				animTime += length;
			}
			state.time = animTime;
			// The state is enabled only for Sample, so the clip is posed without playing on.
			state.enabled = true;
			anim.Sample();
			state.enabled = false;
		}

	}
}
