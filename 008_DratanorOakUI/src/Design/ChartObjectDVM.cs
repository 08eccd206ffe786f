/*
 * Keeps one static collection shared by every instance, so PlotDefinitions on any instance returns
 * the same object, and a change made through one is seen through all.
 */
using System.Collections.ObjectModel;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.Commands;
using Dratanor.Oak.UI.Design;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Controls;
using Dratanor.Oak.Core.Resources;

namespace Dratanor.Oak.UI.Design
{
    class ChartObjectDVM
    {
        static ObservableCollection<IViewable> s_items;
        static ChartObjectDVM()
        {
            s_items = new ObservableCollection<IViewable>();
            // The one entry is null, so readers see a count of 1 with a null element.
            s_items.Add(null);
        }
        public ObservableCollection<IViewable> PlotDefinitions => s_items;
    }
}
