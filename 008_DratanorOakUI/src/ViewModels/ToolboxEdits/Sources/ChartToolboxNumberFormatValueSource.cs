/*
 * Reads and writes the number format of the chart labels that a set of targets select. One
 * selector matches the nodes that any target selects. Each non-null page object result becomes a
 * state holding the format found at those nodes. A value the user enters is sent as a label number
 * format command. That command is addressed by the plot key and all the targets. The static
 * helpers share this reading rule with the magnitude editor.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
    /// <summary>
    /// The number format of a chart's labels that the targets name: read from the chart's package, written through the
    /// label number format command.
    /// </summary>
    public sealed class ChartToolboxNumberFormatValueSource : IToolboxNumberFormatValueSource
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly ImmutableArray<IStaticCustomizationTarget> _targets;

        public ChartToolboxNumberFormatValueSource(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStatefulCommandHandlerContainer commands,
            IResultInspector resultInspector, ImmutableArray<IStaticCustomizationTarget> targets)
        {
            _plotDefinitionKey = plotDefinitionKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _targets = targets;
            // The selector is built once, so targets added later are not covered by the
            // observable.
            var selector = GetSelector(targets);

            // Only a composite format held in a proxy gives a value; any other format becomes a
            // null value in the state. The second argument of the state is always null here.
            StateChangedFromSource = resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Select(x => new ToolboxNumberFormatValueSourceState(
                    ToolboxSourceStateModule.StateFromSource<INumberFormat, NumberFormatProperty, INumberFormatValue>(
                        x.Package,
                        selector,
                        (package, path) => ResolveNumberFormat(package, path) is { } format ? new ActualNumberFormatValue(format) : null),
                    null));
        }

        public IObservable<ToolboxNumberFormatValueSourceState> StateChangedFromSource { get; }

        public void ChangeStateFromTarget(INumberFormatValue numberFormatValue)
        {
            // The page object key is not kept, because the command is addressed only by the plot
            // key and the targets.
            _commands.Bake(SetLabelNumberFormatValueCommand.Create(numberFormatValue, _plotDefinitionKey, _targets)).Execute();
        }

        /// <summary>
        /// A node counts as a match if any of the targets' selectors picks it.
        /// </summary>
        internal static ISyntaxNodeSelector GetSelector(ImmutableArray<IStaticCustomizationTarget> targets) =>
            AnySelector.Create(targets.Select(x => x.GetSelector()).ToImmutableArray());

        /// <summary>
        /// The format of the first label the selector finds, where it is a composite format (as the label decimals and
        /// magnitude commands read it).
        /// </summary>
        internal static CompositeNumberFormat FindNumberFormat(ISyntaxPackageResult package, ISyntaxNodeSelector selector) =>
            package?.FindBySelector(selector).Select(path => ResolveNumberFormat(package, path)).FirstOrDefault(x => x != null);

        /// <summary>
        /// The resolved value counts only when it is a proxy format whose inner format is
        /// composite; any other shape gives null, and the callers treat that as no format.
        /// </summary>
        private static CompositeNumberFormat ResolveNumberFormat(ISyntaxPackageResult package, ISyntaxNodePath path) =>
            package.ResolveValue<INumberFormat, NumberFormatProperty>(path) is ProxyNumberFormat { NumberFormat: CompositeNumberFormat composite } ? composite : null;
    }
}
