/*
 * View model that shows value axis settings for one plot definition of a page object as an
 * observable collection of ShowValueAxisSettingContainer items.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.Services;
using System.Collections.Immutable;
using System.Collections.ObjectModel;

namespace Dratanor.Oak.UI.ViewModels.ExtraServices
{
    public interface IShowAxisSettingsPlotPropertyVM : IInjectableViewModel, IViewable
    {
        /// <summary>
        /// Receives the page object, plot definition, initial settings and a flag for whether the
        /// target is a chart object.
        /// </summary>
        void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ImmutableArray<ValueAxisSettings> valueAxisSettings, bool isChartObject);
        /// <summary>
        /// Takes only new settings, without the keys or chart flag that Set receives.
        /// </summary>
        void Update(ImmutableArray<ValueAxisSettings> valueAxisSettings);
        ObservableCollection<ShowValueAxisSettingContainer> Items { get; }
    }
}
