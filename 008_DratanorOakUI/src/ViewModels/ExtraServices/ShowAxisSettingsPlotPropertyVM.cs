using System.Collections.Immutable;
using System.Collections.ObjectModel;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    /// <summary>
    /// The value axis settings of one plot of one page object, one container a setting.
    /// </summary>
    public sealed class ShowAxisSettingsPlotPropertyVM : ViewModelBase, IShowAxisSettingsPlotPropertyVM
    {
        public ObservableCollection<ShowValueAxisSettingContainer> Items { get; } = new ObservableCollection<ShowValueAxisSettingContainer>();

        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ImmutableArray<ValueAxisSettings> valueAxisSettings, bool isChartObject)
        {
            Update(valueAxisSettings);
        }

        /// <summary>
        /// Replaces the containers with one for each of the given settings, in their order.
        /// </summary>
        public void Update(ImmutableArray<ValueAxisSettings> valueAxisSettings)
        {
            Items.Clear();
            foreach (var settings in valueAxisSettings)
            {
                Items.Add(new ShowValueAxisSettingContainer(settings));
            }
        }
    }
}
