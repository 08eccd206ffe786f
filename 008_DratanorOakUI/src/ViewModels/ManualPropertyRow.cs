/*
 * Holds one property row whose name, value text and origin text are given directly by the caller
 * instead of being resolved from syntax results; only IsPinned can change afterwards.
 */
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.ViewModels
{
    public class ManualPropertyRow : IPropertyRow
    {
        public ManualPropertyRow(string propertyName, string value, string origin)
        {
            PropertyName = propertyName;
            StringValue = value;
            StringOrigin = origin;
        }

        public bool IsPinned { get; set; }

        public System.Windows.Media.Color MetaColor { get; }

        public string StringOrigin { get; }

        public string PropertyName { get; }

        public string StringValue { get; }
    }
}
