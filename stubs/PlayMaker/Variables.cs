// Stands in for PlayMaker's variables (HutongGames.PlayMaker): FsmFloat, FsmInt, FsmBool, FsmString,
// FsmGameObject, FsmVector2, FsmVector3, FsmColor, FsmOwnerDefault, and FsmVariables with the global variables.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Base of the FSM variable types: a name, a value, and whether a field is bound to a named variable.</summary>
    public abstract class NamedVariable
    {
        public string Name { get; set; }
        /// <summary>True when the field refers to the FSM (or global) variable called Name.</summary>
        public bool UseVariable { get; set; }
        internal NamedVariable Copy() => (NamedVariable)MemberwiseClone();
    }

    /// <summary>A variable holding a value of type T.</summary>
    public abstract class NamedVariable<T> : NamedVariable
    {
        public virtual T Value { get; set; }
        public override string ToString() => Value == null ? "None" : Value.ToString();
    }

    public class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { }
        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    public class FsmInt : NamedVariable<int>
    {
        public FsmInt() { }
        public static implicit operator FsmInt(int value) => new FsmInt { Value = value };
    }

    public class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { }
        public static implicit operator FsmBool(bool value) => new FsmBool { Value = value };
    }

    /// <summary>A string variable; its value starts as "".</summary>
    public class FsmString : NamedVariable<string>
    {
        public FsmString() { Value = ""; }
        public static implicit operator FsmString(string value) => new FsmString { Value = value };
    }

    public class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { }
        public override string ToString() => Value == null ? "None" : Value.name;
        public static implicit operator FsmGameObject(GameObject value) => new FsmGameObject { Value = value };
    }

    public class FsmVector2 : NamedVariable<Vector2>
    {
        public FsmVector2() { }
        public static implicit operator FsmVector2(Vector2 value) => new FsmVector2 { Value = value };
    }

    public class FsmVector3 : NamedVariable<Vector3>
    {
        public FsmVector3() { }
        public static implicit operator FsmVector3(Vector3 value) => new FsmVector3 { Value = value };
    }

    public class FsmColor : NamedVariable<Color>
    {
        public FsmColor() { }
        public static implicit operator FsmColor(Color value) => new FsmColor { Value = value };
    }

    public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

    /// <summary>An action's target object: the FSM's owner, or a given GameObject.</summary>
    public class FsmOwnerDefault
    {
        public OwnerDefaultOption OwnerOption { get; set; }
        public FsmGameObject GameObject { get; set; } = new FsmGameObject();
        public FsmOwnerDefault() { }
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

        public FsmGameObject FindFsmGameObject(string name) => Find<FsmGameObject>(name);
    }
}
