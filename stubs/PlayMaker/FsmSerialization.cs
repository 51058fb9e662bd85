// Stand-in for PlayMaker FSM asset loading: like Unity's serializer, leaves no serialized action field null.
using System;
using System.Reflection;

namespace HutongGames.PlayMaker
{
    internal static class FsmSerialization
    {
        /// Unset variables become "None", null arrays empty, null strings "", and nested actions are filled too.
        public static void FillUnset(FsmStateAction action)
        {
            // Unlike Unity's serializer, this stub looks only at public fields, so private fields
            // marked SerializeField stay null, and it leaves null List fields null.
            foreach (FieldInfo field in action.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsNotSerialized || field.IsInitOnly)
                {
                    continue;
                }
                object value = field.GetValue(action);
                Type type = field.FieldType;
                if (value != null)
                {
                    FsmStateAction nested = value as FsmStateAction;
                    if (nested != null && nested != action)
                    {
                        FillUnset(nested);
                    }
                }
                else if (typeof(NamedVariable).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    NamedVariable variable = (NamedVariable)Activator.CreateInstance(type);
                    variable.UseVariable = true;
                    field.SetValue(action, variable);
                }
                else if (type == typeof(FsmOwnerDefault))
                {
                    field.SetValue(action, new FsmOwnerDefault());
                }
                else if (type.IsArray)
                {
                    field.SetValue(action, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type == typeof(string))
                {
                    field.SetValue(action, string.Empty);
                }
            }
        }
    }
}
