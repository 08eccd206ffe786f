/*
 * Binds a toolbox font size control to a Gantt chart. Each result the inspector reports for the
 * page object becomes a control state. That state is read for the nodes the target selects. A
 * value the user enters goes back as a Gantt font size command for the same target and page
 * object. The page object key does both jobs: it picks which results are observed and addresses
 * the write.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The font size of the text a Gantt toolbox edits: read from the Gantt chart's package for the
    /// target's nodes, written through the Gantt font size command.
    /// </summary>
    public sealed class GanttToolboxFontSizeSelectorSource : IToolboxDoubleSource
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;
        private readonly IStaticCustomizationTarget _target;

        public GanttToolboxFontSizeSelectorSource(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector, IStaticCustomizationTarget target)
        {
            _pageObjectKey = pageObjectKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _target = target ?? throw new ArgumentNullException(nameof(target));

            // Where and Select run nothing until something subscribes. Null results are dropped,
            // and the target's selector is fetched again for every result.
            StateChangedFromSource = resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Select(x => ToolboxDoubleControlStateModule.StateFromSource<FontSizeProperty>(x.Package, _target.GetSelector()));
        }

        public IObservable<IToolboxDoubleControlState> StateChangedFromSource { get; }

        public void ChangeStateFromTarget(double value)
        {
            // The raw double is wrapped as an actual font size value, then baked into a command
            // and run at once.
            _commands.Bake(new SetGanttFontSizeCommand(new ActualFontSizeValue(value), _target, _pageObjectKey)).Execute();
        }
    }
}
