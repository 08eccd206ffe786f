/*
 * One row of a property listing: name, value and origin as strings, a meta color and a settable
 * pinned flag.
 */
using System.Windows.Media;

namespace Dratanor.Oak.UI.ViewModels
{
    public interface IPropertyRow
    {
        bool IsPinned { get; set; }

        Color MetaColor { get; }

        string PropertyName { get; }
        string StringOrigin { get; }
        string StringValue { get; }
    }
}
