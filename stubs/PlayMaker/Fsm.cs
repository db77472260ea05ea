// Stands in for PlayMaker's state machine (HutongGames.PlayMaker.Fsm, FsmState, FsmEvent, FsmEventTarget):
// named states holding actions, a transition table the host or a test fills, events, variables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>An event, known by name; GetFsmEvent returns one shared instance per name.</summary>
    public class FsmEvent
    {
        static readonly Dictionary<string, FsmEvent> _events = new Dictionary<string, FsmEvent>();
        /// <summary>Sent by a state when all its actions have finished.</summary>
        public static FsmEvent Finished { get; } = GetFsmEvent("FINISHED");

        public string Name { get; set; }
        public FsmEvent(string name) { Name = name; }

        public static FsmEvent GetFsmEvent(string name)
        {
            lock (_events)
            {
                if (!_events.TryGetValue(name, out var e)) _events[name] = e = new FsmEvent(name);
                return e;
            }
        }
        public static bool IsNullOrEmpty(FsmEvent fsmEvent) => fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name);
        public override string ToString() => Name;
    }

    /// <summary>Where Fsm.Event(target, event) sends an event.</summary>
    public class FsmEventTarget
    {
        public enum EventTarget { Self, GameObject, GameObjectFSM, FSMComponent, BroadcastAll }
        public EventTarget target;
        public FsmBool excludeSelf = new FsmBool();
        public FsmOwnerDefault gameObject = new FsmOwnerDefault();
        /// <summary>For GameObjectFSM: the FsmName of the receiving FSM.</summary>
        public FsmString fsmName = new FsmString();
        public FsmBool sendToChildren = new FsmBool();
        public PlayMakerFSM fsmComponent;
    }

    /// <summary>A named state: its actions, entered in order, and its transitions (event name to state name).</summary>
    public class FsmState
    {
        public FsmState(string name) { Name = name; }
        public string Name { get; }
        public Fsm Fsm { get; internal set; }
        public FsmStateAction[] Actions { get; internal set; } = new FsmStateAction[0];
        public Dictionary<string, string> Transitions { get; } = new Dictionary<string, string>();
        /// <summary>True once all actions of the current visit finished (FINISHED was sent).</summary>
        public bool Finished { get; internal set; }
        public override string ToString() => Name;
    }

    /// <summary>
    /// A state machine. Build it with AddState/AddTransition/AddGlobalTransition; it starts in StartState
    /// (default: the first state added) when its PlayMakerFSM starts, or on Start()/SetState().
    /// Entering a state runs OnEnter of each enabled action in order; each frame OnUpdate runs on unfinished ones;
    /// when all are finished FINISHED is sent. An event sent from inside an action takes effect when that
    /// action returns (the last one with a transition wins); later actions of a state that was left do not run.
    /// </summary>
    public class Fsm
    {
        const int MaxLoopCount = 1000;
        readonly List<FsmState> _states = new List<FsmState>();
        bool _initialized, _processing, _exiting;
        int _busy;
        FsmState _switchTo;

        public string Name { get; set; } = "FSM";
        /// <summary>The component running this FSM (null for a template or a bare Fsm).</summary>
        public MonoBehaviour Owner { get; internal set; }
        public GameObject GameObject => Owner != null ? Owner.gameObject : null;
        public string OwnerName => GameObject != null ? GameObject.name : "";
        public FsmVariables Variables { get; set; } = new FsmVariables();
        public string StartState { get; set; }
        /// <summary>When true (default), disabling the component stops the FSM and enabling it restarts it.</summary>
        public bool RestartOnEnable { get; set; } = true;
        public bool Started { get; private set; }
        public FsmState ActiveState { get; private set; }
        public string ActiveStateName => ActiveState?.Name;
        public FsmState PreviousActiveState { get; private set; }
        public Dictionary<string, string> GlobalTransitions { get; } = new Dictionary<string, string>();
        /// <summary>Every event this FSM received, by name, in order (FINISHED included, with or without a transition).</summary>
        public List<string> EventsSent { get; } = new List<string>();
        /// <summary>False while the owning component is disabled or its object inactive.</summary>
        public bool Active => ReferenceEquals(Owner, null) || Owner.isActiveAndEnabled;

        // ---- building
        /// <summary>Adds a state. Null public variable fields of the actions are filled with empty variables, as serialization does.</summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            if (GetState(name) != null) throw new ArgumentException("State already exists: " + name);
            var state = new FsmState(name) { Fsm = this, Actions = (actions ?? new FsmStateAction[0]).Where(a => a != null).ToArray() };
            _states.Add(state);
            if (StartState == null) StartState = name;
            foreach (var a in state.Actions) { FillNullFields(a); a.Init(state); }
            if (_initialized) InitState(state);
            return state;
        }
        public void AddTransition(string fromState, string eventName, string toState)
        {
            var s = GetState(fromState) ?? throw new ArgumentException("No state " + fromState);
            s.Transitions[eventName] = toState;
        }
        public void AddGlobalTransition(string eventName, string toState) => GlobalTransitions[eventName] = toState;
        public FsmState GetState(string name) => _states.FirstOrDefault(s => s.Name == name);

        // ---- variable shortcuts
        public FsmFloat GetFsmFloat(string name) => Variables.GetFsmFloat(name);

        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null) return null;
            return ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner ? GameObject : ownerDefault.GameObject?.Value;
        }

        // ---- running
        /// <summary>Enters the start state unless already started.</summary>
        public void Start()
        {
            if (Started) return;
            Initialize();
            Started = true;
            var s = GetState(StartState ?? "") ?? _states.FirstOrDefault();
            if (s != null) RequestSwitch(s);
        }
        /// <summary>Makes the named state the start state and starts (when not started yet).</summary>
        public void Start(string stateName) { StartState = stateName; Start(); }
        /// <summary>Switches to the named state now (after the running action returns, when called from one).</summary>
        public void SetState(string stateName)
        {
            var s = GetState(stateName);
            if (s == null) { Debug.LogError("Fsm " + Name + ": no state " + stateName); return; }
            if (!Started) { Initialize(); Started = true; }
            RequestSwitch(s);
        }
        /// <summary>Exits the active state (OnExit) and stops; Start() begins again from the start state.</summary>
        public void Stop()
        {
            _switchTo = null;
            if (ActiveState != null) ExitState(ActiveState);
            ActiveState = null;
            Started = false;
        }

        public void Event(FsmEvent fsmEvent) { if (!FsmEvent.IsNullOrEmpty(fsmEvent)) Event(fsmEvent.Name); }
        /// <summary>Receives an event: a global transition, else the active state's, decides the next state.</summary>
        public void Event(string eventName)
        {
            if (string.IsNullOrEmpty(eventName)) return;
            EventsSent.Add(eventName);
            if (!Active || _exiting) return;
            if (!Started) Start();
            string to = null;
            if (!GlobalTransitions.TryGetValue(eventName, out to) && ActiveState != null) ActiveState.Transitions.TryGetValue(eventName, out to);
            if (to == null) return;
            var s = GetState(to);
            if (s == null) { Debug.LogError("Fsm " + Name + ": transition " + eventName + " to missing state " + to); return; }
            RequestSwitch(s);
        }
        public void Event(FsmEventTarget eventTarget, FsmEvent fsmEvent) { if (!FsmEvent.IsNullOrEmpty(fsmEvent)) Event(eventTarget, fsmEvent.Name); }
        /// <summary>Sends an event to the FSMs the target names (self, an object's FSMs, a component, or all).</summary>
        public void Event(FsmEventTarget eventTarget, string eventName)
        {
            if (string.IsNullOrEmpty(eventName)) return;
            switch (eventTarget?.target ?? FsmEventTarget.EventTarget.Self)
            {
                case FsmEventTarget.EventTarget.Self: Event(eventName); break;
                case FsmEventTarget.EventTarget.GameObject:
                case FsmEventTarget.EventTarget.GameObjectFSM:
                    {
                        var go = GetOwnerDefaultTarget(eventTarget.gameObject);
                        if (go == null) break;
                        var fsms = eventTarget.sendToChildren?.Value == true ? go.GetComponentsInChildren<PlayMakerFSM>() : go.GetComponents<PlayMakerFSM>();
                        foreach (var f in fsms)
                            if (eventTarget.target == FsmEventTarget.EventTarget.GameObject || f.FsmName == eventTarget.fsmName?.Value)
                                f.Fsm.Event(eventName);
                        break;
                    }
                case FsmEventTarget.EventTarget.FSMComponent:
                    if (eventTarget.fsmComponent != null) eventTarget.fsmComponent.Fsm.Event(eventName);
                    break;
                case FsmEventTarget.EventTarget.BroadcastAll:
                    PlayMakerFSM.Broadcasts.Add(eventName);
                    foreach (var f in PlayMakerFSM.FsmList)
                        if (!(eventTarget.excludeSelf?.Value == true && f.Fsm == this)) f.Fsm.Event(eventName);
                    break;
            }
        }

        /// <summary>One frame: OnUpdate on the active state's unfinished actions.</summary>
        public void Update() => Tick(a => a.OnUpdate());
        public void LateUpdate() => Tick(a => a.OnLateUpdate());
        public void FixedUpdate() => Tick(a => a.OnFixedUpdate());

        void Tick(Action<FsmStateAction> call)
        {
            var s = ActiveState;
            if (!Started || s == null || !Active) return;
            foreach (var a in s.Actions)
            {
                if (!a.Enabled || a.Finished || !a.Entered) continue;
                Call(a, call);
                if (_switchTo != null || ActiveState != s) break;
            }
            CheckFinished(s);
            ProcessSwitches();
        }

        /// <summary>Called by FsmStateAction.Finish: outside an action callback, a finished state sends FINISHED at once.</summary>
        internal void ActionFinished(FsmStateAction action)
        {
            if (_busy > 0 || _processing || action.State != ActiveState || ActiveState == null) return;
            CheckFinished(ActiveState);
            ProcessSwitches();
        }

        void RequestSwitch(FsmState s)
        {
            _switchTo = s;
            ProcessSwitches();
        }

        void ProcessSwitches()
        {
            if (_busy > 0 || _processing) return;
            _processing = true;
            try
            {
                int loops = 0;
                while (_switchTo != null)
                {
                    if (++loops > MaxLoopCount)
                    {
                        Debug.LogError("Fsm " + Name + " on " + OwnerName + ": loop count exceeded " + MaxLoopCount + " (at state " + ActiveStateName + ")");
                        _switchTo = null;
                        break;
                    }
                    var to = _switchTo;
                    _switchTo = null;
                    if (ActiveState != null) { PreviousActiveState = ActiveState; ExitState(ActiveState); }
                    EnterState(to);
                }
            }
            finally { _processing = false; }
        }

        void EnterState(FsmState s)
        {
            ActiveState = s;
            s.Finished = false;
            foreach (var a in s.Actions) { a.Finished = false; a.Entered = false; a.Active = a.Enabled; }
            foreach (var a in s.Actions)
            {
                if (!a.Enabled) continue;
                a.Entered = true;
                Call(a, x => x.OnEnter());
                if (_switchTo != null || ActiveState != s) return;
            }
            CheckFinished(s);
        }

        void ExitState(FsmState s)
        {
            _exiting = true;
            try
            {
                foreach (var a in s.Actions)
                {
                    if (a.Enabled && a.Entered) Call(a, x => x.OnExit());
                    a.Active = false; a.Entered = false;
                }
            }
            finally { _exiting = false; }
            if (ActiveState == s) ActiveState = null;
        }

        void CheckFinished(FsmState s)
        {
            if (s.Finished || ActiveState != s || _switchTo != null) return;
            if (!s.Actions.All(a => !a.Enabled || a.Finished)) return;
            s.Finished = true;
            Event(FsmEvent.Finished);
        }

        void Call(FsmStateAction action, Action<FsmStateAction> call)
        {
            _busy++;
            try { call(action); }
            catch (Exception e) { Debug.LogException(e); }
            finally { _busy--; }
        }

        // ---- setup
        void Initialize()
        {
            if (_initialized) return;
            _initialized = true;
            foreach (var s in _states.ToList()) InitState(s);
        }

        void InitState(FsmState s)
        {
            foreach (var a in s.Actions)
            {
                BindVariables(a);
                a.Init(s);
                Call(a, x => x.Awake());
            }
        }

        static IEnumerable<FieldInfo> ActionFields(FsmStateAction a)
        {
            for (var t = a.GetType(); t != null && t != typeof(FsmStateAction); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void FillNullFields(FsmStateAction a)
        {
            foreach (var f in ActionFields(a))
            {
                if (!f.IsPublic || f.GetValue(a) != null) continue;
                var t = f.FieldType;
                if ((typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmOwnerDefault) || t == typeof(FsmEventTarget))
                    && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(a, Activator.CreateInstance(t));
            }
        }

        /// <summary>A field with UseVariable and a Name refers to this FSM's variable of that name, else a global one; else it becomes this FSM's variable.</summary>
        void BindVariables(FsmStateAction a)
        {
            foreach (var f in ActionFields(a))
            {
                var v = f.GetValue(a);
                if (v is NamedVariable nv) f.SetValue(a, Bind(nv));
                else if (v is FsmOwnerDefault od && od.GameObject != null) od.GameObject = (FsmGameObject)Bind(od.GameObject);
                else if (v is NamedVariable[] arr) for (int i = 0; i < arr.Length; i++) if (arr[i] != null) arr[i] = Bind(arr[i]);
            }
        }

        NamedVariable Bind(NamedVariable v)
        {
            if (!v.UseVariable || string.IsNullOrEmpty(v.Name)) return v;
            var found = Variables.Find(v.Name, v.GetType()) ?? FsmVariables.GlobalVariables.Find(v.Name, v.GetType());
            if (found != null) return found;
            Variables.Add(v);
            return v;
        }

        /// <summary>A fresh, not started copy for another owner: states, transitions, variables and actions are copied.</summary>
        internal Fsm CopyFor(MonoBehaviour owner, Func<GameObject, GameObject> remap)
        {
            var ctx = new CopyContext { Remap = remap ?? (g => g) };
            var copy = new Fsm { Name = Name, StartState = StartState, RestartOnEnable = RestartOnEnable, Owner = owner };
            foreach (var v in Variables.GetAllNamedVariables()) copy.Variables.Add(ctx.Var(v));
            foreach (var pair in GlobalTransitions) copy.GlobalTransitions[pair.Key] = pair.Value;
            foreach (var s in _states)
            {
                var cs = new FsmState(s.Name) { Fsm = copy, Actions = s.Actions.Select(a => a.CopyAction(ctx)).ToArray() };
                foreach (var pair in s.Transitions) cs.Transitions[pair.Key] = pair.Value;
                copy._states.Add(cs);
                foreach (var a in cs.Actions) a.Init(cs);
            }
            return copy;
        }

        /// <summary>Deep copy of action data, as the engine's serialization does on Instantiate.</summary>
        internal sealed class CopyContext
        {
            readonly Dictionary<NamedVariable, NamedVariable> _vars = new Dictionary<NamedVariable, NamedVariable>(ReferenceEqualityComparer.Instance);
            public Func<GameObject, GameObject> Remap;

            public NamedVariable Var(NamedVariable v)
            {
                if (v == null) return null;
                if (_vars.TryGetValue(v, out var c)) return c;
                if (FsmVariables.GlobalVariables.Contains(v)) return v;
                c = v.Copy();
                if (c is FsmGameObject g) g.Value = Remap(g.Value);
                return _vars[v] = c;
            }

            public object Value(object v)
            {
                switch (v)
                {
                    case null: return null;
                    case NamedVariable nv: return Var(nv);
                    case FsmOwnerDefault od: return new FsmOwnerDefault { OwnerOption = od.OwnerOption, GameObject = (FsmGameObject)Var(od.GameObject) };
                    case FsmEventTarget et:
                        return new FsmEventTarget
                        {
                            target = et.target, excludeSelf = (FsmBool)Var(et.excludeSelf), gameObject = (FsmOwnerDefault)Value(et.gameObject),
                            fsmName = (FsmString)Var(et.fsmName), sendToChildren = (FsmBool)Var(et.sendToChildren), fsmComponent = et.fsmComponent,
                        };
                    case GameObject go: return Remap(go);
                    case string _: return v;
                    case Array arr:
                        {
                            var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                            for (int i = 0; i < arr.Length; i++) copy.SetValue(Value(arr.GetValue(i)), i);
                            return copy;
                        }
                }
                var t = v.GetType();
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var item in (IList)v) list.Add(Value(item));
                    return list;
                }
                return v;
            }

            public void CopyFields(FsmStateAction from, FsmStateAction to)
            {
                foreach (var f in ActionFields(from)) f.SetValue(to, Value(f.GetValue(from)));
            }
        }

        public override string ToString() => Name + " (" + OwnerName + ")";
    }
}
