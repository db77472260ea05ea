/*
 * PlayMaker action that moves the pupil children of an object to local x and y of 0 and keeps z.
 * It centers them once on entry and again on the next update. After that it finishes unless
 * everyFrame is set. It also finishes as soon as neither pupil can be found.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Lornetra_Transform")]
public class SetEyesInVectorZero : FsmStateAction
{
    public FsmGameObject neededObject;
    public FsmBool everyFrame;

    const string rightEyeName = "PUPIL_R";
    const string leftEyeName = "PUPIL_L";

    /// <summary>
    /// OnEnter does not finish, so OnUpdate always runs at least once after it.
    /// </summary>
    public override void OnEnter()
    {
        SetEyesInZeroPos(neededObject);
    }

    public override void OnUpdate()
    {
        SetEyesInZeroPos(neededObject);
        if (everyFrame.Value == false)
        {
            Finish();
        }
    }

    public void SetEyesInZeroPos(FsmGameObject gameObject)
    {
        var rightEye = gameObject.Value.FindChild(rightEyeName);
        if (rightEye != null)
        {
            CenterPupil(rightEye);
        }

        var leftEye = gameObject.Value.FindChild(leftEyeName);

        if (leftEye != null)
        {
            CenterPupil(leftEye);
        }

        // Finish is called when the object has no pupils at all, even if everyFrame is set.
        if (leftEye == null && rightEye == null)
        {
            Finish();
        }
        
    }

    /// <summary>
    /// Keeps local z, so the pupil's depth relative to the eye is preserved.
    /// </summary>
    private void CenterPupil(GameObject eye)
    {
        var neededPos = eye.transform.localPosition;

        neededPos.x = 0;
        neededPos.y = 0;

        eye.transform.localPosition = neededPos;
    }
}
