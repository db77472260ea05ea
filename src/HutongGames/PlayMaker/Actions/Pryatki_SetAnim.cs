/*
 * Picks one of four animation names from anims by the boolBottom and boolRight flags, writes it to
 * storeAnimName and finishes at once. When boolBottom is set, boolRight is first re-rolled at
 * random and written back.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Used to select animation by checking values of boolRight and boolBottom.
    /// </summary>
	[ActionCategory("Monster_GameObject")]
	public class Pryatki_SetAnim : FsmStateAction
	{
        public FsmString[] anims;
        public FsmBool boolBottom;
        public FsmBool boolRight;
        public FsmString storeAnimName;


        int num;
      

		public override void OnEnter()
		{
            SetAnim();

            Finish();
		}


        public void SetAnim()
        {
            // The index map is: bottom and right give 0, bottom alone gives 1, right alone gives
            // 2, neither gives 3. anims therefore needs at least four entries.
            if (boolBottom.Value == true)
            {
                boolRight.Value = UnityEngine.Random.value > 0.5f;
                if (boolRight.Value == true)
                    num = 0;
                else
                    num = 1;
            }
            else
            {
                if (boolRight.Value == true)
                    num = 2;
                else
                    num = 3;
            }
            storeAnimName.Value = anims[num].Value;
        }

  

	}
}
