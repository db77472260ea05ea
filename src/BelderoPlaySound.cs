/*
 * PlayMaker action that starts a sound through Audio.PlaySound with the given path, volume, speed,
 * speed-as-time flag and loop flag, then finishes.
 */
using UnityEngine;
using Beldero.Utils;
using HutongGames.PlayMaker;

[HutongGames.PlayMaker.ActionCategory("Lornetra_Sound")]
public class BelderoPlaySound : FsmStateAction
{
    public FsmString pathToSound;
    public FsmFloat volume = 1f;
    public FsmFloat speed = 1f;
    public FsmBool speedIsTime = false;
    public FsmBool loop = false;

    public override void OnEnter()
    {
        // The last two arguments are passed as null. Finish runs immediately, so the state does
        // not wait for the sound to end.
        Audio.PlaySound(pathToSound.Value, volume.Value, speed.Value, speedIsTime.Value, loop.Value, null, null);
        this.Finish();
    }
}
