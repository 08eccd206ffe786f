using System;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    /// <summary>
    /// Picks the two colours of a continuous fill, the one at the low end of the range and the one at
    /// the high end; a change of either applies the fill with that colour replaced.
    /// </summary>
    public sealed class MinMaxContinuousColorSelectorVM : ViewModelBase
    {
        public MinMaxContinuousColorSelectorVM(IColorSwatchSource colorSource, TwoColorContinuousFillColor fill, Action<TwoColorContinuousFillColor> applyFill)
        {
            if (fill == null) throw new ArgumentNullException(nameof(fill));
            if (applyFill == null) throw new ArgumentNullException(nameof(applyFill));

            StartColorProperty = new ColorPointerPropertyEditVM(colorSource, fill.StartColor);
            EndColorProperty = new ColorPointerPropertyEditVM(colorSource, fill.EndColor);
            StartColorProperty.SetValueCommand = new RelayCommand<IColorPointer>(v => applyFill(new TwoColorContinuousFillColor(v, fill.EndColor)));
            EndColorProperty.SetValueCommand = new RelayCommand<IColorPointer>(v => applyFill(new TwoColorContinuousFillColor(fill.StartColor, v)));
        }

        public ColorPointerPropertyEditVM EndColorProperty { get; }

        public ColorPointerPropertyEditVM StartColorProperty { get; }
    }
}
