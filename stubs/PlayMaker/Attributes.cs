// Stand-in for PlayMaker's (HutongGames.PlayMaker) editor attributes on actions: ActionCategory,
// Tooltip (PlayMaker's own, which wins over UnityEngine.Tooltip inside the Actions namespace),
// UIHint, ActionSection, CompoundArray, and the ActionCategory/UIHint values the actions use. They
// only label the inspector; the stand-in keeps their arguments.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory
    {
        Logic
    }

    public enum UIHint
    {
        Variable
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }

        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }

        public UIHint Hint { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public ActionSectionAttribute(string text)
        {
            Section = text;
        }

        public string Section { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CompoundArrayAttribute : Attribute
    {
        public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName)
        {
            Name = name;
            FirstArrayName = firstArrayName;
            SecondArrayName = secondArrayName;
        }

        public string Name { get; }
        public string FirstArrayName { get; }
        public string SecondArrayName { get; }
    }
}
