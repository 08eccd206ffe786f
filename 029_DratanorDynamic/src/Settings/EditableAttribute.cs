/*
 * Marks a property as editable, giving it a sort position and an optional label; Activator
 * collects public properties that carry it.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Dratanor.Dynamic.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    public class EditableAttribute : Attribute
    {
        public EditableAttribute(int sortIndex)
        {
            SortIndex = sortIndex;
        }

        public EditableAttribute(int sortIndex, string displayName = null)
        {
            this.SortIndex = sortIndex;
            // When displayName is null, EditableProperty.Name falls back to the property's own
            // name.
            this.DisplayName = displayName;
        }

        public EditableAttribute(string displayName = null)
        {
            // SortIndex is never assigned here and so stays 0.
            this.DisplayName = displayName;
        }

        public string DisplayName { get; }
        public int SortIndex { get; }
    }
}
