/*
 * Fills a get-only collection with three colour entries in the constructor. Each entry starts as
 * Aqua and is a separate object, so setting SelectedColor on one leaves the other two unchanged.
 */
using System.Collections.ObjectModel;
using System.Windows.Media;
using Dratanor.Library.MVVM;

namespace Dratanor.Oak.UI.Design
{
    class ColorSchemeEditDVM
    {
        public ColorSchemeEditDVM()
        {
            ColorControls = new ObservableCollection<ColorSchemeColorEditDVM>();
            ColorControls.Add(new ColorSchemeColorEditDVM());
            ColorControls.Add(new ColorSchemeColorEditDVM());
            ColorControls.Add(new ColorSchemeColorEditDVM());
        }

        public ObservableCollection<ColorSchemeColorEditDVM> ColorControls { get; }
    }


    class ColorSchemeColorEditDVM
    {
        public Color SelectedColor { get; set; } = Colors.Aqua;
    }
}
