using System;
using System.Collections.Immutable;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.UI.Services;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The number format controls of a toolbox over one number format source: the number, separator and percent
    /// buttons and the preset list, sharing one context, so a pick in one shows in the others.
    /// </summary>
    public sealed class NumberFormatControlCollectionVM : ViewModelBase, IDisposable
    {
        public NumberFormatControlCollectionVM(IViewModelFactory viewModelFactory, PageObjectKey pageObjectKey, IToolboxNumberFormatValueSource source)
        {
            var context = new ToolboxNumberFormatContext();
            Controls = ImmutableArray.Create<IViewable>(
                viewModelFactory.Create<NumberNumberFormatToggleButtonVM>(vm => vm.Set(source, context)),
                viewModelFactory.Create<DecimalNumberFormatToggleButtonVM>(vm => vm.Set(source, context)),
                viewModelFactory.Create<PercentNumberFormatToggleButtonVM>(vm => vm.Set(source, context)),
                viewModelFactory.Create<IToolboxNumberFormatPresetSelectorVM>(vm => vm.Set(pageObjectKey, source, context)));
        }

        public ImmutableArray<IViewable> Controls { get; }

        public void Dispose()
        {
            foreach (var control in Controls)
                ((IDisposable)control).Dispose();
        }
    }
}
