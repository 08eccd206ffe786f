using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    /// <summary>
    /// A property row whose texts are given directly rather than resolved.
    /// </summary>
    public class ManualPropertyRow : IPropertyRow
    {
        public ManualPropertyRow(string propertyName, string value, string origin)
        {
            PropertyName = propertyName;
            Value = value;
            Origin = origin;
        }

        public string Origin { get; }

        public string PropertyName { get; }

        public string Value { get; }
    }
}
