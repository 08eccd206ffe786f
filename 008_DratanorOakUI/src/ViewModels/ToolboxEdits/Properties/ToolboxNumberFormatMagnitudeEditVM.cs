/*
 * Edits the magnitude (the scale) of the number format on the labels that the targets select. The
 * options come from a fixed provider. One subscription to the page object's package keeps
 * SelectedOption showing the scale of the first composite format it finds. When the user picks an
 * option, a magnitude command is baked for the plot, the page object and all targets. Dispose ends
 * the subscription.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The magnitude (none, thousands, millions…) of the labels the targets name: shows the magnitude of the first such
    /// label; a pick sends the label magnitude command.
    /// </summary>
    public sealed class ToolboxNumberFormatMagnitudeEditVM : ViewModelBase, IDisposable
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IDisposable _subscription;
        private readonly ImmutableArray<IStaticCustomizationTarget> _targets;
        /// <summary>
        /// Null when no format is found or when its scale matches no option.
        /// </summary>
        private MagnitudeOption _selectedOption;

        public ToolboxNumberFormatMagnitudeEditVM(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStatefulCommandHandlerContainer commands,
            IResultInspector resultInspector, ImmutableArray<IStaticCustomizationTarget> targets)
        {
            _pageObjectKey = pageObjectKey;
            _plotDefinitionKey = plotDefinitionKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _targets = targets;
            var selector = ChartToolboxNumberFormatValueSource.GetSelector(targets);

            // A magnitude set elsewhere (undo, another editor) is shown without being applied again.
            _subscription = resultInspector.ObservePackage(pageObjectKey)
                .Select(x => ChartToolboxNumberFormatValueSource.FindNumberFormat(x, selector))
                .Subscribe(x =>
                {
                    // The field is written directly, bypassing the setter. An update from the
                    // document therefore never sends a command; it only tells the view to refresh.
                    _selectedOption = x == null ? null : Options.FirstOrDefault(o => o.Magnitude == x.PositiveFormat.Scale);
                    OnPropertyChanged(nameof(SelectedOption));
                });
        }

        /// <summary>
        /// Built once per instance, so the subscription compares scales against this same set of
        /// options.
        /// </summary>
        public ImmutableArray<MagnitudeOption> Options { get; } = MagnitudeOptionProvider.Create().ToImmutableArray();

        public MagnitudeOption SelectedOption
        {
            get => _selectedOption;
            set
            {
                // A null pick is ignored. Picking the option already selected also sends nothing,
                // because SetAndNotifyPropertyChanged then reports no change.
                if (value == null || !SetAndNotifyPropertyChanged(ref _selectedOption, value))
                    return;

                _commands.Bake(SetLabelMagnitudeCommand.Create(value.Magnitude, _plotDefinitionKey, _pageObjectKey, _targets)).Execute();
            }
        }

        public void Dispose()
        {
            // Stops the package updates; until this runs, the instance keeps receiving them.
            _subscription.Dispose();
        }
    }
}
