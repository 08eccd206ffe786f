/*
 * Builds a read-only row that shows one syntax property's resolved value and origin as text. The
 * constructor derives the value type from the property type's generic interfaces. It then calls
 * the generic ResolveContainer on the result's property collection through reflection and converts
 * the returned container's Value and Origin to strings.
 */
using System;
using System.Globalization;
using System.Reflection;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels
{
    public class AutomaticPropertyRow : IPropertyRow
    {
        public AutomaticPropertyRow(Type type, ISyntaxPackageResult result, ISyntaxNodePath path)
        {
            Type valueType = null;

            // valueType becomes the first type argument of the last generic interface found, and
            // it is passed as ResolveContainer's first type argument.
            foreach (Type inter in type.GetInterfaces())
            {
                if (inter.IsGenericType)
                {
                    valueType = inter.GenericTypeArguments[0];
                }
            }

            // Replace removes every occurrence of "Property", so "FontSizeProperty" becomes
            // "FontSize".
            PropertyName = type.Name.Replace("Property", "");

            dynamic valueContainer = typeof(ISyntaxPropertyCollection)
                .GetMethod(nameof(result.Properties.ResolveContainer))
                .MakeGenericMethod(valueType, type)
                .Invoke(result.Properties, new object[] { path, result.AmbientContext, result.Calculations, PropertyOrigin.Everything });

            StringValue = ValueToString(valueContainer.Value);
            StringOrigin = valueContainer.Origin.ToString();
        }

        public bool IsPinned { get; set; }

        public System.Windows.Media.Color MetaColor { get; }

        public string StringOrigin { get; }

        public string PropertyName { get; }

        public string StringValue { get; }

        private string ValueToString(object value)
        {
            if (value == null)
            {
                return "";
            }

            switch (value)
            {
                case ITextContent x:
                    return x.ToPlainText();
                // Formats the sample number 1234.1234 in the current UI culture, so the row
                // previews what the format produces.
                case ProxyNumberFormat x:
                    return x.ToString(1234.1234, CultureInfo.CurrentUICulture);
            }

            return value.ToString();
        }
    }
}
