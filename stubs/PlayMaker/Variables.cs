// Stands in for PlayMaker's variables (HutongGames.PlayMaker): FsmFloat, FsmInt, FsmBool, FsmString,
// FsmGameObject, FsmVector2, FsmVector3, FsmColor, FsmOwnerDefault, and FsmVariables with the global variables.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum VariableType { Unknown = -1, Float, Int, Bool, GameObject, String, Vector2, Vector3, Color }

    /// <summary>Base of the FSM variable types: a name, a value, and whether a field is bound to a named variable.</summary>
    public abstract class NamedVariable
    {
        public string Name { get; set; }
        /// <summary>True when the field refers to the FSM (or global) variable called Name.</summary>
        public bool UseVariable { get; set; }
        /// <summary>True when an optional field was left empty ("None").</summary>
        public bool IsNone { get; set; }
        public abstract VariableType VariableType { get; }
        public abstract object RawValue { get; set; }
        internal NamedVariable Copy() => (NamedVariable)MemberwiseClone();
    }

    /// <summary>A variable holding a value of type T.</summary>
    public abstract class NamedVariable<T> : NamedVariable
    {
        public virtual T Value { get; set; }
        public override object RawValue { get => Value; set => Value = (T)value; }
        public override string ToString() => Value == null ? "None" : Value.ToString();
    }

    public class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { }
        public FsmFloat(string name) { Name = name; }
        public override VariableType VariableType => VariableType.Float;
        public override object RawValue { get => Value; set => Value = Convert.ToSingle(value); }
        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    public class FsmInt : NamedVariable<int>
    {
        public FsmInt() { }
        public FsmInt(string name) { Name = name; }
        public override VariableType VariableType => VariableType.Int;
        public override object RawValue { get => Value; set => Value = Convert.ToInt32(value); }
        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
    }

    public class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { }
        public FsmBool(string name) { Name = name; }
        public override VariableType VariableType => VariableType.Bool;
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    /// <summary>A string variable; its value starts as "".</summary>
    public class FsmString : NamedVariable<string>
    {
        public FsmString() { Value = ""; }
        public FsmString(string name) : this() { Name = name; }
        public override VariableType VariableType => VariableType.String;
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { }
        public FsmGameObject(string name) { Name = name; }
        public override VariableType VariableType => VariableType.GameObject;
        public override string ToString() => Value == null ? "None" : Value.name;
        public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };
    }

    public class FsmVector2 : NamedVariable<Vector2>
    {
        public FsmVector2() { }
        public FsmVector2(string name) { Name = name; }
        public override VariableType VariableType => VariableType.Vector2;
        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2 { Value = value };
    }

    public class FsmVector3 : NamedVariable<Vector3>
    {
        public FsmVector3() { }
        public FsmVector3(string name) { Name = name; }
        public override VariableType VariableType => VariableType.Vector3;
        public static implicit operator FsmVector3(Vector3 value) => new FsmVector3 { Value = value };
    }

    public class FsmColor : NamedVariable<Color>
    {
        public FsmColor() { }
        public FsmColor(string name) { Name = name; }
        public override VariableType VariableType => VariableType.Color;
        public static implicit operator FsmColor(Color value) => new FsmColor { Value = value };
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    /// <summary>An action's target object: the FSM's owner, or a given GameObject.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
        public FsmOwnerDefault() { }
        /// <summary>Targets the given object (SpecifyGameObject).</summary>
        public FsmOwnerDefault(UnityEngine.GameObject target) { OwnerOption = OwnerDefaultOption.SpecifyGameObject; GameObject = target; }
        public override string ToString() => OwnerOption == OwnerDefaultOption.UseOwner ? "Owner" : GameObject?.ToString();
    }

    /// <summary>Named variables of one FSM, or the global ones. Get* creates the variable when missing; Find* does not.</summary>
    public class FsmVariables
    {
        static FsmVariables() { Host.ResetHooks += () => GlobalVariables.Clear(); }
        /// <summary>Variables shared by every FSM; cleared by Host.Reset.</summary>
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();

        readonly List<NamedVariable> _vars = new List<NamedVariable>();

        public NamedVariable[] GetAllNamedVariables() => _vars.ToArray();
        public NamedVariable GetVariable(string name) => _vars.FirstOrDefault(v => v.Name == name);
        public bool Contains(string name) => GetVariable(name) != null;
        public bool Contains(NamedVariable variable) => _vars.Contains(variable);
        /// <summary>Adds a variable, replacing one of the same name and type.</summary>
        public void Add(NamedVariable variable)
        {
            _vars.RemoveAll(v => v.Name == variable.Name && v.GetType() == variable.GetType());
            _vars.Add(variable);
        }
        public void Clear() => _vars.Clear();

        internal NamedVariable Find(string name, Type type) => _vars.FirstOrDefault(v => v.Name == name && v.GetType() == type);
        T Find<T>(string name) where T : NamedVariable => (T)Find(name, typeof(T));
        T Get<T>(string name) where T : NamedVariable, new()
        {
            var v = Find<T>(name);
            if (v == null) _vars.Add(v = new T { Name = name });
            return v;
        }

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmInt GetFsmInt(string name) => Get<FsmInt>(name);
        public FsmBool GetFsmBool(string name) => Get<FsmBool>(name);
        public FsmString GetFsmString(string name) => Get<FsmString>(name);
        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);
        public FsmVector2 GetFsmVector2(string name) => Get<FsmVector2>(name);
        public FsmVector3 GetFsmVector3(string name) => Get<FsmVector3>(name);
        public FsmColor GetFsmColor(string name) => Get<FsmColor>(name);

        public FsmFloat FindFsmFloat(string name) => Find<FsmFloat>(name);
        public FsmInt FindFsmInt(string name) => Find<FsmInt>(name);
        public FsmBool FindFsmBool(string name) => Find<FsmBool>(name);
        public FsmString FindFsmString(string name) => Find<FsmString>(name);
        public FsmGameObject FindFsmGameObject(string name) => Find<FsmGameObject>(name);
        public FsmVector2 FindFsmVector2(string name) => Find<FsmVector2>(name);
        public FsmVector3 FindFsmVector3(string name) => Find<FsmVector3>(name);
        public FsmColor FindFsmColor(string name) => Find<FsmColor>(name);
    }
}
