/*
 * One display row naming a property, its value type and its value resolved from a syntax package
 * result at a given path.
 */
using Dratanor.Oak.Core.Modification.Contexts;

namespace Dratanor.Oak.UI.ViewModels
{
    public class PropertyRow<TValue, TProperty> : IPropertyRow where TProperty : ISyntaxProperty<TValue>
    {
        public PropertyRow(ISyntaxPackageResult result, SyntaxNodePath path)
        {
            this.PropertyName = typeof(TProperty).Name;
            this.ValueTypeName = typeof(TValue).Name;
            // The value is resolved and turned into text once, at construction.
            Value = this.ValueToString(result.ResolveValue<TValue, TProperty>(path));
        }

        public string PropertyName { get; }

        public string Value { get; }

        public string ValueTypeName { get; }

        string ValueToString(TValue value) {
            // A number format has no useful text of its own, so it is shown by formatting a sample
            // number, 1234.1234.
            if (value is ProxyNumberFormat format) return format.ToString(1234.1234);
            return value.ToString();
        }
    }
}
