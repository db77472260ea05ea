/*
 * Gives three objects z depths by their local y: the highest gets 500, the middle 0 and the lowest
 * -500, written to the matching PosZ entries. GO and PosZ must each hold three set entries.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Pryatki_Transform")]
	public class Pryatki_zPosForPers : FsmStateAction
	{
        public FsmGameObject[] GO = new FsmGameObject[3];
        public FsmFloat[] PosZ = new FsmFloat[3];

		
		public override void OnEnter()
		{
            float[] ZforPers = { 500, 0, -500 };
            float[] GOPos = { GO[0].Value.transform.localPosition.y, GO[1].Value.transform.localPosition.y, GO[2].Value.transform.localPosition.y};
            
            // These compare-and-swap steps leave GOPos sorted from high to low.
            if(GOPos[0] < GOPos[1])
            {
                float x = GOPos[0];
                GOPos[0] = GOPos[1];
                GOPos[1] = x;
            }
            if (GOPos[1] < GOPos[2])
            {
                float x = GOPos[1];
                GOPos[1] = GOPos[2];
                GOPos[2] = x;
            }
            if (GOPos[0] < GOPos[1])
            {
                float x = GOPos[0];
                GOPos[0] = GOPos[1];
                GOPos[1] = x;
            }
            if (GOPos[1] < GOPos[2])
            {
                float x = GOPos[1];
                GOPos[1] = GOPos[2];
                GOPos[2] = x;
            }

            // Each object takes the z of the sorted slot equal to its y. On ties the later slot
            // wins, so y values 2, 2, 1 give z values 0, 0, -500.
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    if (GO[i].Value.transform.localPosition.y == GOPos[j])
                        PosZ[i].Value = ZforPers[j];

			Finish();
		}

	}
}
