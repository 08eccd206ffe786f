/*
 * Binds a toolbox font size control to one kind of plot label. Reading and writing use different
 * keys. States come from the page object's results, read for the nodes the target selects. A value
 * the user enters is sent as a label font size command addressed by the plot definition key. The
 * page object key is needed only to build the observable, so it is not kept in a field.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The font size of a plot's labels of one target (e.g. a legend's labels): read from the page
    /// object's package, written through the label font size command of the plot.
    /// </summary>
    public sealed class LabelToolboxFontSizeSelectorSource : IToolboxDoubleSource
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IStaticCustomizationTarget _target;

        public LabelToolboxFontSizeSelectorSource(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector, IStaticCustomizationTarget target)
        {
            _plotDefinitionKey = plotDefinitionKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _target = target ?? throw new ArgumentNullException(nameof(target));

            // Nothing runs until something subscribes. Null results are skipped rather than turned
            // into a state, and the selector is taken from the target afresh for each result.
            StateChangedFromSource = resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Select(x => ToolboxDoubleControlStateModule.StateFromSource<FontSizeProperty>(x.Package, _target.GetSelector()));
        }

        public IObservable<IToolboxDoubleControlState> StateChangedFromSource { get; }

        public void ChangeStateFromTarget(double value)
        {
            // Unlike the Gantt source, the plain double goes straight into the command, together
            // with the plot key and the target.
            _commands.Bake(new SetLabelFontSizeCommand(value, _plotDefinitionKey, _target)).Execute();
        }
    }
}
