using System;
using System.Collections.Immutable;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The buttons that show one decimal more or one less on the labels the targets name: each counts from the
    /// decimals of the first such label at the click and sends the label decimals command.
    /// </summary>
    public sealed class ToolboxNumberFormatDecimalEditVM : ViewModelBase
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IResultInspector _resultInspector;
        private readonly ImmutableArray<IStaticCustomizationTarget> _targets;

        public ToolboxNumberFormatDecimalEditVM(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStatefulCommandHandlerContainer commands,
            IResultInspector resultInspector, ImmutableArray<IStaticCustomizationTarget> targets)
        {
            _pageObjectKey = pageObjectKey;
            _plotDefinitionKey = plotDefinitionKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _resultInspector = resultInspector ?? throw new ArgumentNullException(nameof(resultInspector));
            _targets = targets;
            IncreaseDecimalsCommand = new RelayCommand(() => ChangeDecimals(1));
            DecreaseDecimalsCommand = new RelayCommand(() => ChangeDecimals(-1));
        }

        public ICommand IncreaseDecimalsCommand { get; }

        public ICommand DecreaseDecimalsCommand { get; }

        /// <summary>
        /// Without a label of a composite format there is nothing to count from, and nothing is sent.
        /// </summary>
        private void ChangeDecimals(int change)
        {
            var numberFormat = ChartToolboxNumberFormatValueSource.FindNumberFormat(
                _resultInspector.FindPackage(_pageObjectKey), ChartToolboxNumberFormatValueSource.GetSelector(_targets));
            if (numberFormat == null)
                return;

            _commands.Bake(SetLabelDecimalsCommand.Create(numberFormat.PositiveFormat.GetDecimals() + change, _plotDefinitionKey, _pageObjectKey, _targets)).Execute();
        }
    }
}
