/*
 * Disposable total label property for a page object's plot definition, set with a main and a
 * marker static customization target, matching the series segment label property's Set.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.UI.Services;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IToolboxCategoryTotalLabelPropertyVM : IInjectableViewModel, IViewable, IDisposable
    {
        void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, IStaticCustomizationTarget markerTarget);
    }
}
