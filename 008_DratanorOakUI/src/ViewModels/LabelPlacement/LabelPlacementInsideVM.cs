/*
 * Edits the overflow strategy of an immutable LabelPlacementInside and passes each resulting
 * placement to whatever command the owner puts in SetValueCommand. The enum editor is wrapped in a
 * DefaultPropertyEditVM, whose set command calls OnOverflowStrategyChanged.
 */
using System;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.ViewModels.LabelPlacement
{
    public sealed class LabelPlacementInsideVM : ViewModelBase, IViewable
    {
        #region Fields

        private readonly LabelPlacementInside _labelPlacement;

        #endregion

        #region Constructors

        public LabelPlacementInsideVM(LabelPlacementInside labelPlacement)
        {
            _labelPlacement = labelPlacement ?? throw new ArgumentNullException(nameof(labelPlacement));

            var overflowStrategyProperty = new EnumPropertyEditVM<OverflowStrategy>(labelPlacement.OverflowStrategy);
            OverflowStrategyProperty = new DefaultPropertyEditVM<OverflowStrategy>(overflowStrategyProperty)
            {
                SetValueCommand = new RelayCommand<OverflowStrategy>(OnOverflowStrategyChanged)
            };
        }

        #endregion

        #region Properties

        public DefaultPropertyEditVM<OverflowStrategy> OverflowStrategyProperty { get; }

        public ICommand SetValueCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each new placement is built from the placement given to the constructor, not from an
        /// earlier result. When SetValueCommand is null, the change is dropped.
        /// </summary>
        private void OnOverflowStrategyChanged(OverflowStrategy value)
        {
            var newPlacement = _labelPlacement.WithOverflowStrategy(value);
            SetValueCommand?.Execute(newPlacement);
        }

        #endregion
    }
}
