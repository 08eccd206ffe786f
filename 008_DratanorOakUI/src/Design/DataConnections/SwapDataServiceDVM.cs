/*
 * Design-time view model that fills the selectable data source list with seven default
 * SelectableDataSourceDVM entries, so the list has rows to render.
 */
using System.Collections.ObjectModel;

namespace Dratanor.Oak.UI.Design.DataConnections;

public class SwapDataServiceDVM
{
    public SwapDataServiceDVM()
    {
        // The collection is created before the adds and is never replaced, since the property has
        // only a getter.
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
