using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Runs every frame and sends refresh as soon as any of the four platforms has no children.
/// </summary>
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
        if (firstPlatform.Value.transform.childCount <= 0 ||
            secondPlatform.Value.transform.childCount <= 0 ||
            thirdPlatform.Value.transform.childCount <= 0 ||
            lastPlatform.Value.transform.childCount <= 0)
        {
            Debug.LogError("NULL. TRY TO FIX;");

            // These assign new FSM variable objects to this action's fields, replacing the
            // references rather than setting Value.
            neededNum = 1;
            neededNumberNow = 1;
            neededLetter = string.Empty;

            Fsm.Event(refresh);
        }
    }
}
