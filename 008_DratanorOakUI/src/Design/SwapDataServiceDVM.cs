/*
 * Design-time model for the data source swap view that exposes a fixed list of sample data source
 * rows.
 */
using System.Collections.ObjectModel;

namespace Dratanor.Oak.UI.Design
{
    public class SwapDataServiceDVM
    {
        public SwapDataServiceDVM()
        {
            // Seven separate SelectableDataSourceDVM instances, all showing identical values; the
            // collection is built once and the property has no setter.
            SelectableDataSources = new ObservableCollection<SelectableDataSourceDVM>();
            SelectableDataSources.Add(new SelectableDataSourceDVM());
            SelectableDataSources.Add(new SelectableDataSourceDVM());
            SelectableDataSources.Add(new SelectableDataSourceDVM());

            SelectableDataSources.Add(new SelectableDataSourceDVM());
            SelectableDataSources.Add(new SelectableDataSourceDVM());
            SelectableDataSources.Add(new SelectableDataSourceDVM());
            SelectableDataSources.Add(new SelectableDataSourceDVM());
        }

        public ObservableCollection<SelectableDataSourceDVM> SelectableDataSources { get; }
    }
}
