/*
 * PlayMaker action that checks four platforms every frame while its state is active; it never
 * calls Finish. If any platform has no children, it logs an error, resets neededNum and
 * neededNumberNow to 1, clears neededLetter and sends refresh.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class CheckNullKaruselObject : FsmStateAction
{
    public FsmGameObject firstPlatform;
    public FsmGameObject secondPlatform;
    public FsmGameObject thirdPlatform;
    public FsmGameObject lastPlatform;

    public FsmInt neededNum;
    public FsmInt neededNumberNow;
    public FsmString neededLetter;
    public FsmEvent refresh;

    public override void OnUpdate()
    {
        // A single empty platform is enough to trigger the reset.
        if (firstPlatform.Value.transform.childCount <= 0 ||
            secondPlatform.Value.transform.childCount <= 0 ||
            thirdPlatform.Value.transform.childCount <= 0 ||
            lastPlatform.Value.transform.childCount <= 0)
        {
            Debug.LogError("NULL. TRY TO FIX;");

            neededNum.Value = 1;
            neededNumberNow.Value = 1;
            neededLetter.Value = string.Empty;

            // The refresh event is expected to leave this state. If it does not, the reset repeats
            // on every frame the platforms stay empty.
            Fsm.Event(refresh);
        }
    }
}
