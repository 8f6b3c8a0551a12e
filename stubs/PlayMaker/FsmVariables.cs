// Stand-in for PlayMaker's (HutongGames.PlayMaker) variables and events as the actions use them:
// NamedVariable, FsmString, FsmFloat, FsmGameObject, FsmObject (Value; ToString gives the value;
// implicit conversion from the plain type), FsmVar (a value of any type for call-method
// parameters and results: GetValue/SetValue/UpdateValue/RealType) and FsmEvent (an event name).
using System;

namespace HutongGames.PlayMaker
{
    [Serializable]
    public abstract class NamedVariable
    {
        public string name;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }

    [Serializable]
    public class FsmString : NamedVariable
    {
        public string value = "";

        public FsmString()
        {
        }

        public FsmString(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return value ?? ""; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            return Value;
        }

        public static implicit operator FsmString(string value)
        {
            return new FsmString(value);
        }
    }

    [Serializable]
    public class FsmFloat : NamedVariable
    {
        public float value;

        public FsmFloat()
        {
        }

        public FsmFloat(float value)
        {
            this.value = value;
        }

        public float Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat(value);
        }
    }

    /// <summary>ToString gives the object's name, or "None" when it holds no object (as PlayMaker shows it).</summary>
    [Serializable]
    public class FsmGameObject : NamedVariable
    {
        public UnityEngine.GameObject value;

        public FsmGameObject()
        {
        }

        public FsmGameObject(UnityEngine.GameObject value)
        {
            this.value = value;
        }

        public UnityEngine.GameObject Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            return value == null ? "None" : value.name;
        }

        public static implicit operator FsmGameObject(UnityEngine.GameObject value)
        {
            return new FsmGameObject(value);
        }
    }

    [Serializable]
    public class FsmObject : NamedVariable
    {
        public UnityEngine.Object value;

        public UnityEngine.Object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public override string ToString()
        {
            return value == null ? "None" : value.name;
        }
    }

    /// <summary>
    /// A parameter or result slot of a call-method action. It holds its value itself; a host sets it
    /// with new FsmVar(value) or SetValue. variableName names the FSM variable it stands for ("" = none).
    /// </summary>
    [Serializable]
    public class FsmVar
    {
        public string variableName = "";

        object value;
        Type type;

        public FsmVar()
        {
        }

        public FsmVar(object value)
        {
            SetValue(value);
        }

        public Type RealType
        {
            get { return type ?? (value != null ? value.GetType() : typeof(object)); }
        }

        /// <summary>Brings the value up to date from its variable; the stand-in's FsmVar holds its value, so nothing to do.</summary>
        public void UpdateValue()
        {
        }

        public object GetValue()
        {
            return value;
        }

        public void SetValue(object value)
        {
            this.value = value;
            if (value != null) type = value.GetType();
        }

        public override string ToString()
        {
            return value == null ? "None" : value.ToString();
        }
    }

    [Serializable]
    public class FsmEvent
    {
        public string name;

        public FsmEvent()
        {
        }

        public FsmEvent(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public override string ToString()
        {
            return name;
        }
    }
}
