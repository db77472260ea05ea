// Stands in for PlayMaker's action base (HutongGames.PlayMaker.FsmStateAction) and the action attributes
// the game uses (ActionCategory, Tooltip, RequiredField, UIHint).
using System;
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Base of state actions: entered with the state, updated each frame until Finish().</summary>
    public abstract class FsmStateAction
    {
        string _name;
        GameObject _owner;

        public string Name { get => _name ?? GetType().Name; set => _name = value; }
        public Fsm Fsm { get; set; }
        public FsmState State { get; set; }
        /// <summary>The FSM's GameObject (unless set explicitly).</summary>
        public GameObject Owner { get => _owner ?? Fsm?.GameObject; set => _owner = value; }
        /// <summary>A disabled action is skipped and counts as finished.</summary>
        public bool Enabled { get; set; } = true;
        /// <summary>True from entering the state until the action finishes or the state is left.</summary>
        public bool Active { get; set; }
        public bool Finished { get; set; }
        public bool Entered { get; set; }

        public virtual void Init(FsmState state) { State = state; Fsm = state?.Fsm; }
        /// <summary>Sets the default field values (the editor calls it when the action is added; never called at run time here).</summary>
        public virtual void Reset() { }
        /// <summary>Called once when the FSM initialises.</summary>
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }

        /// <summary>Marks the action finished; when every action of the state is finished the state sends FINISHED.</summary>
        public void Finish()
        {
            Active = false;
            Finished = true;
            Fsm?.ActionFinished(this);
        }

        public void Log(string text) => Debug.Log(Name + ": " + text);
        public void LogWarning(string text) => Debug.LogWarning(Name + ": " + text);

        internal FsmStateAction CopyAction(Fsm.CopyContext ctx)
        {
            var copy = (FsmStateAction)MemberwiseClone();
            ctx.CopyFields(this, copy);
            copy._owner = null; copy.Fsm = null; copy.State = null;
            copy.Active = copy.Finished = copy.Entered = false;
            return copy;
        }

        public override string ToString() => Name;
    }

    public enum ActionCategory
    {
        Input,
    }

    public enum MouseButton { Left, Right, Middle, None }

    public enum UIHint
    {
        None, Animation, Variable, FsmFloat, FsmBool,
    }

    /// <summary>The group an action is listed under in the editor.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; }
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }

    /// <summary>PlayMaker's tooltip; inside namespace HutongGames.PlayMaker.Actions it is the one [Tooltip] means.</summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; }
        public TooltipAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; }
        public UIHintAttribute(UIHint hint) { Hint = hint; }
    }
}
