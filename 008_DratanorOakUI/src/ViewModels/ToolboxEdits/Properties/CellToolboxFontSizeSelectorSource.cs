using System;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The font size of the selected cells' text: read from the table's package, written through
    /// the static font size command. Without a cell selection the control shows as invalid and a
    /// size picked then is dropped.
    /// </summary>
    public sealed class CellToolboxFontSizeSelectorSource : IToolboxDoubleSource
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private CellToolboxSelectorSource.CellTextSelection _selection;

        public CellToolboxFontSizeSelectorSource(CellToolboxSelectorSource selectorSource, IStatefulCommandHandlerContainer commands)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));

            StateChangedFromSource = selectorSource.Selections
                .Do(x => _selection = x)
                .Select(x => x == null
                    ? new ToolboxDoubleControlState(ToolboxControlState.Invalid, 0)
                    : ToolboxDoubleControlStateModule.StateFromSource<FontSizeProperty>(x.Package, x.TextTarget.GetSelector()));
        }

        public IObservable<IToolboxDoubleControlState> StateChangedFromSource { get; }

        public void ChangeStateFromTarget(double value)
        {
            var selection = _selection;
            if (selection == null)
            {
                return;
            }

            _commands.Bake(new SetStaticFontSizeCommand(selection.TableObjectKey, selection.TextTarget, value)).Execute();
        }
    }
}
