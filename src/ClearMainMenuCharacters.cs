/*
 * PlayMaker action that removes the first child of each letter control and each nameplate control,
 * then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ClearMainMenuCharacters : FsmStateAction
{
    public FsmGameObject[] letterControls;
    public FsmGameObject[] nameplateControls;

    public override void OnEnter()
    {
        DestroyChild(letterControls);
        DestroyChild(nameplateControls);
        this.Finish();
    }
    /// <summary>
    /// Destroys only child 0 and skips parents that have no children. Unity defers Destroy to the
    /// end of the frame, so the child still exists when Finish runs.
    /// </summary>
    private void DestroyChild(FsmGameObject[] parents)
    {
        foreach (var parent in parents)
        {
            if (parent.Value.transform.childCount > 0)
                GameObject.Destroy(parent.Value.transform.GetChild(0).gameObject);
        }
    }
}
