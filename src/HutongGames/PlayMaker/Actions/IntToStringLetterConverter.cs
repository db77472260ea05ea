/*
 * PlayMaker action that writes into stringVariable the letter from Alphabets for the index in
 * intVariable. It converts on entry, and again every frame when everyFrame is set; otherwise it
 * finishes after the first conversion.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Lornetra_Converter")]
    public class IntToStringLetterConverter : FsmStateAction
    {
        public FsmInt intVariable;
        public FsmString stringVariable;
        public FsmBool everyFrame;


        public override void OnEnter()
        {
            DoConvertIntToString();

            // Without Finish the state keeps the action running, so OnUpdate redoes the conversion
            // each frame.
            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoConvertIntToString();
        }

        void DoConvertIntToString()
        {
            stringVariable.Value = global::Alphabets.instance.getLetter(intVariable.Value);
        }
    }
}
