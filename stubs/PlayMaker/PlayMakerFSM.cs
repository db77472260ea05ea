// Stands in for PlayMaker's component PlayMakerFSM and the FsmTemplate asset (global namespace, as in PlayMaker).
using System;
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>The component running an Fsm: starts it in Start, updates it each frame while enabled.</summary>
public class PlayMakerFSM : MonoBehaviour
{
    static PlayMakerFSM() { Host.ResetHooks += () => Broadcasts.Clear(); }
    /// <summary>Every event name broadcast (BroadcastEvent, or an event target BroadcastAll), in order; cleared by Host.Reset.</summary>
    public static readonly List<string> Broadcasts = new List<string>();
    /// <summary>The enabled FSM components on active objects.</summary>
    public static List<PlayMakerFSM> FsmList => FindObjectsOfType<PlayMakerFSM>().ToList();

    Fsm fsm = new Fsm();
    FsmTemplate fsmTemplate;
    bool _wasStarted;

    public Fsm Fsm { get { EnsureOwn(); return fsm; } }
    public FsmVariables FsmVariables => Fsm.Variables;
    public string FsmName { get => Fsm.Name; set => Fsm.Name = value; }
    public string ActiveStateName => Fsm.ActiveStateName;

    public void SendEvent(string eventName) => Fsm.Event(eventName);
    public void SetState(string stateName) => Fsm.SetState(stateName);

    /// <summary>Sends the event to every enabled PlayMakerFSM on an active object, and records it in Broadcasts.</summary>
    public static void BroadcastEvent(string eventName)
    {
        if (string.IsNullOrEmpty(eventName)) return;
        Broadcasts.Add(eventName);
        foreach (var f in FsmList) f.Fsm.Event(eventName);
    }

    /// <summary>Replaces the FSM with a fresh copy of the template's; starts it at once if the component has started.</summary>
    public void SetFsmTemplate(FsmTemplate template)
    {
        Fsm.Stop();
        fsmTemplate = template;
        fsm = template != null ? template.fsm.CopyFor(this, null) : new Fsm { Owner = this };
        if (_wasStarted && isActiveAndEnabled) fsm.Start();
    }

    void Awake() => EnsureOwn();
    void OnEnable() { if (_wasStarted && Fsm.RestartOnEnable) Fsm.Start(); }
    void Start() { _wasStarted = true; Fsm.Start(); }
    void Update() => Fsm.Update();
    void LateUpdate() => Fsm.LateUpdate();
    void FixedUpdate() => Fsm.FixedUpdate();
    void OnDisable() { if (Fsm.RestartOnEnable) Fsm.Stop(); }

    /// <summary>A copy made by Instantiate shares the original's Fsm; it gets its own fresh copy here.</summary>
    void EnsureOwn()
    {
        if (fsm == null) fsm = new Fsm();
        if (ReferenceEquals(fsm.Owner, null)) { fsm.Owner = this; return; }
        if (ReferenceEquals(fsm.Owner, this)) return;
        fsm = fsm.CopyFor(this, Remapper(fsm.Owner.gameObject, gameObject));
        _wasStarted = false;
    }

    /// <summary>Maps objects of the original's instantiated hierarchy to their copies (found by sibling indexes).</summary>
    static Func<GameObject, GameObject> Remapper(GameObject from, GameObject to)
    {
        if (from == null || to == null) return g => g;
        Transform o = from.transform, n = to.transform;
        while (o != null && n != null && n.name != o.name + "(Clone)")
        {
            if (n.name != o.name) return g => g == from ? to : g;
            o = o.parent; n = n.parent;
        }
        if (o == null || n == null) return g => g == from ? to : g;
        Transform oRoot = o, nRoot = n;
        return g =>
        {
            if (g == null) return g;
            var path = new List<int>();
            for (var t = g.transform; t != null; t = t.parent)
            {
                if (t == oRoot)
                {
                    var r = nRoot;
                    for (int i = path.Count - 1; i >= 0; i--) { if (path[i] >= r.childCount) return g; r = r.GetChild(path[i]); }
                    return r.gameObject;
                }
                path.Add(t.GetSiblingIndex());
            }
            return g;
        };
    }
}

/// <summary>An FSM asset: build its states on fsm (or with Create), then PlayMakerFSM.SetFsmTemplate copies them.</summary>
public class FsmTemplate : ScriptableObject
{
    public Fsm fsm = new Fsm();

    /// <summary>A template whose FSM the builder fills (AddState, AddTransition...).</summary>
    public static FsmTemplate Create(string name, Action<Fsm> build)
    {
        var t = CreateInstance<FsmTemplate>();
        t.name = name;
        t.fsm.Name = name;
        build?.Invoke(t.fsm);
        return t;
    }
}
