/*
 * Disposable label toggle for scatter points, set with a page object, a plot definition and a
 * static customization target, the same Set signature as IAllLabelOfTypeToggleVM.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.UI.Services;
using System;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public interface IScatterPointLabelToggleVM : IInjectableViewModel, IViewable, IDisposable
    {
        void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target);
    }
}
