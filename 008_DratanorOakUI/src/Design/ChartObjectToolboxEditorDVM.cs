/*
 * Builds fixed-size pink Border placeholders for seven toolbox slots and a default
 * ContextMenuButton for the components slot. The field initializer runs before the constructor, so
 * ComponentsProperty already exists when the constructor assigns each Border. Sizes are 48 by 60
 * for plot type, 56 by 24 for colour, 24 by 24 for font colour, and 200 by 200 for the four font
 * and number format slots.
 */
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Design;
using System.Windows.Media;
using System.Windows.Controls;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.UI.Design
{
    class ChartObjectToolboxEditorDVM
    {
        /// <summary>
        /// Public setters let a caller swap any placeholder for another Border after construction,
        /// and each instance owns its own elements.
        /// </summary>
        public Border PlotTypeProperty { get; set; }
        public Border ColorProperty { get; set;}
        public ContextMenuButton ComponentsProperty { get; set; } = new ContextMenuButton();
        public Border FontColorProperty { get;  set; }
        public Border FontSizeProperty { get;  set; }
        public Border FontProperty { get; set; }
        public Border NumberFormatPresetProperty { get; set; }
        public Border NumberFormatMagnitudeProperty { get; set; }

        public ChartObjectToolboxEditorDVM()
        {
            PlotTypeProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 48,
                Height = 60
            };
            ColorProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 56,
                Height = 24
            };
            FontColorProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 24,
                Height = 24
            };
            FontSizeProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 200,
                Height = 200
            };
            FontProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 200,
                Height = 200
            };
            NumberFormatPresetProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 200,
                Height = 200
            };
            NumberFormatMagnitudeProperty = new Border()
            {
                Background = Brushes.Pink,
                Width = 200,
                Height = 200
            };
        }

    }

}
