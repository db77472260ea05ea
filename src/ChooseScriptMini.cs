/*
 * Pauses the scenario while a two-way choice is offered, and stores the pick in scenario global
 * variables. Each frame in which the "[choose]" global reads 1, Update disables the first
 * ScenarioPlayer found and plays the "Choose" clip on Buttons once. It then waits for TapDrawing
 * or TapDancing, which are static flags set by other code. A tap writes "[toplay]" (0 for drawing,
 * 1 for dancing), clears "[choose]" and starts Pause. After half a second, Pause plays the clip
 * with -1 instead of 1 and re-enables the ScenarioPlayer.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChooseScriptMini : MonoBehaviour {
    const string VarToDance = "[toplay]";
    const string VarChoose = "[choose]";
    public static bool TapDrawing = false;
    public static bool TapDancing = false;
    GameObject Buttons;
    GameObject ScenROOT;
    float myTime;
    bool ButtonOff = true;
    ScenarioPlayer scene_scenar;

    /// <summary>
    /// A missing variable reads as 0; otherwise the stored value is converted to int.
    /// </summary>
    int GetValue(string NameVar) {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar)) return 0;
        return System.Convert.ToInt32(ScenarioPlayer.global_vars[NameVar]);
    }

    /// <summary>
    /// Stores the number in its string form, which GetValue converts back.
    /// </summary>
    void SetValue(string NameVar, int VarValue) {
        if (!ScenarioPlayer.global_vars.ContainsKey(NameVar)) { }
        ScenarioPlayer.global_vars[NameVar] = System.Convert.ToString(VarValue);
    }

	// Use this for initialization
	void Start () {
        Buttons = GameObject.Find("AnimDrawGUI_New");
        ScenROOT = GameObject.Find("ScenROOT");
        TapDrawing = false;
        TapDancing = false;
		
		// Both globals start at 0, so no choice is pending and any earlier pick is cleared when
		// this object starts.
		SetValue (VarChoose, 0);
		SetValue (VarToDance, 0);
	}
    IEnumerator Pause() {
        yield return new WaitForSeconds(0.5f);
        ScenarioUtils.PlayWithSound(Buttons, "Choose", -1);
        // Resetting ButtonOff lets the next "[choose]" = 1 play the clip again.
        ButtonOff = true;
        yield return new WaitForSeconds(0.05f);
        TapDancing = false;
        TapDrawing = false;
        // Looks up the player afresh and re-enables the scenario that Update disabled.
        ScenarioPlayer scene_scenar = Beldero.Utils.SceneObjects.FirstComponent<ScenarioPlayer> (false, true);
        scene_scenar.enabled = true;
        yield break;
    }
	// Update is called once per frame
	void Update () {
        myTime += Time.deltaTime;
        // While "[choose]" stays 1 the scenario is disabled every frame; a tap sets it to 0, so
        // this block stops running before Pause re-enables the player.
        if (GetValue(VarChoose) == 1) {
            ScenarioPlayer scene_scenar = Beldero.Utils.SceneObjects.FirstComponent<ScenarioPlayer> (false, true);
            scene_scenar.enabled = false;
            if (ButtonOff) {
                ScenarioUtils.PlayWithSound(Buttons, "Choose", 1);
                ButtonOff = false;
            }
            // Drawing is checked first and clears both flags, so if both are set in the same frame
            // only drawing counts.
            if (TapDrawing) {
                TapDrawing = false;
                TapDancing = false;
				SetValue(VarToDance, 0);
				SetValue(VarChoose, 0);
                StartCoroutine(Pause());
            }
            if (TapDancing)
            {
                TapDrawing = false;
                TapDancing = false;
				SetValue(VarToDance, 1);
				SetValue(VarChoose, 0);
                StartCoroutine(Pause());
            }
        }
    }
}
