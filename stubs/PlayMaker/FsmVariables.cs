// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm* variables): values the actions read and write; one instance may be shared by several actions.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class NamedVariable
    {
        public string Name { get; set; }

        /// The field is bound to a variable; with no variable name it is "None" (not set).
        public bool UseVariable { get; set; }

        public bool IsNone
        {
            get { return UseVariable && string.IsNullOrEmpty(Name); }
        }
    }

    public class FsmBool : NamedVariable
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }
    }

    public class FsmInt : NamedVariable
    {
        public int Value { get; set; }

        public static implicit operator FsmInt(int value)
        {
            return new FsmInt { Value = value };
        }
    }

    public class FsmFloat : NamedVariable
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }
    }

    public class FsmString : NamedVariable
    {
        private string m_value = string.Empty;

        public string Value
        {
            get { return m_value; }
            set { m_value = value ?? string.Empty; }
        }

        public static implicit operator FsmString(string value)
        {
            return new FsmString { Value = value };
        }
    }

    public class FsmGameObject : NamedVariable
    {
        public GameObject Value { get; set; }
    }

    public class FsmArray : NamedVariable
    {
        private int[] m_intValues = new int[0];

        public int[] intValues
        {
            get { return m_intValues; }
            set { m_intValues = value ?? new int[0]; }
        }
    }

    public enum OwnerDefaultOption
    {
        UseOwner,
        SpecifyGameObject
    }

    public class FsmOwnerDefault
    {
        private FsmGameObject m_gameObject = new FsmGameObject();

        public OwnerDefaultOption OwnerOption { get; set; }

        public FsmGameObject GameObject
        {
            get { return m_gameObject; }
            set { m_gameObject = value; }
        }
    }
}
