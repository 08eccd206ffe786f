/*
 * Wraps a named range for display, exposing its name and a selection built from the range.
 */
using System;
using Dratanor.Data.Primitives.Excel;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Selections;
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.UI.ViewModels
{
    public class NamedRangeVM : ViewModelBase, ISelectable
    {
        private readonly NamedRange _namedRange;

        public NamedRangeVM(NamedRange namedRange)
        {
            _namedRange = namedRange ?? throw new ArgumentNullException(nameof(namedRange));
            // Built once, since the wrapped range never changes for this view model.
            SelectionDefinition = new NamedRangeSelectionOld(namedRange);
        }

        public string Name => _namedRange.Name;

        public ISelection SelectionDefinition { get; }
    }
}
