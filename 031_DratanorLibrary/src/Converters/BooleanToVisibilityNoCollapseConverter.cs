/*
 * Hands Visible and Hidden to the BooleanConverter base, and Hidden, unlike Collapsed, keeps the
 * element's layout space.
 */
using System.Windows;

namespace Dratanor.Library.Converters
{
    public class BooleanToVisibilityNoCollapseConverter : BooleanConverter<Visibility>
    {
        public BooleanToVisibilityNoCollapseConverter() :
            base(Visibility.Visible, Visibility.Hidden)
        {}
    }
}
