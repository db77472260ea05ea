/*
 * PlayMaker action that sets isExist to whether any direct child of neededGo has a name containing
 * searchedName, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class IsChildWithNameExist : FsmStateAction
{
    public FsmString searchedName;
    public FsmGameObject neededGo;
    public FsmBool isExist;

    public override void OnEnter()
    {
        isExist.Value = IsChildExist();
        Finish();
    }

    private bool IsChildExist()
    {
        // Direct children only; the search returns on the first match.
        foreach (Transform child in neededGo.Value.transform)
        {
            if (child.name.Contains(searchedName.Value))
            {
                return true;
            }
        }

        return false;
    }
    
}
