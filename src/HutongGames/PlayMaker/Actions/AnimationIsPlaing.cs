/*
 * Copies whether the target's Animation component is playing into a bool variable on entry and,
 * when EveryFrame is set, keeps refreshing it every frame until the state exits.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Monster_Animation")]
	[Tooltip("Verification is anim plaing")]
	public class AnimationIsPlaing : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject Clicked")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("bool for store result")]
		public FsmBool isPlaying;

		public FsmBool EveryFrame;

		private GameObject go;

		public override void OnEnter()
		{
			// The target is cached here so OnUpdate can reuse it without resolving the owner
			// again.
			go = Fsm.GetOwnerDefaultTarget(gameObject);
			isPlaying.Value = go.GetComponent<Animation>().isPlaying;
			if (!EveryFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			isPlaying.Value = go.GetComponent<Animation>().isPlaying;
		}
	}
}
