// Stand-in for PlayMaker (HutongGames.PlayMaker attributes): editor hints on actions and their fields; no effect at run time.
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// These enums hold only a few of PlayMaker's values, and the attribute constructors below drop
    /// their arguments, which PlayMaker's attributes keep in properties.
    /// </summary>
    public enum ActionCategory
    {
        Physics
    }

    public enum UIHint
    {
        Variable,
        GameObject
    }

    public enum VariableType
    {
        Int
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ArrayEditorAttribute : Attribute
    {
        public ArrayEditorAttribute(VariableType elementType)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CheckForComponentAttribute : Attribute
    {
        public CheckForComponentAttribute(Type type)
        {
        }
    }
}
