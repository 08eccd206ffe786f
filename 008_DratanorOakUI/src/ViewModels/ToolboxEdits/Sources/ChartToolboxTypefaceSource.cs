/*
 * Connects a chart's font family to a toolbox typeface control in both directions. On the read
 * side, each non-null modifiable result for the page object becomes an editor state. That state is
 * built by resolving the font family property, at the target selector's paths, inside the result's
 * package. On the write side, a chosen key is baked into a chart font family command for the same
 * page object, and that command is executed at once.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources
{
    /// <summary>
    /// The typeface of a chart's text, as the Gantt source reads it: from the chart's package for the target's nodes,
    /// written through the chart object font family command.
    /// </summary>
    public sealed class ChartToolboxTypefaceSource : IToolboxTypefaceSource
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;

        public ChartToolboxTypefaceSource(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands, IResultInspector resultInspector, IStaticCustomizationTarget target)
        {
            _pageObjectKey = pageObjectKey;
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));

            // The target is captured by the lambda rather than kept in a field, so its selector is
            // asked again for every emitted result. Results that are still null are dropped before
            // any resolving.
            StateChangedFromSource = resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
                .Where(x => x != null)
                .Select(x => (IToolboxEditorState<FontFamilyKey>)ToolboxSourceStateModule.StateFromSource<ImmutableFontFamily, FontFamilyProperty, FontFamilyKey>(
                    x.Package,
                    target.GetSelector(),
                    (package, path) => FontFamilyKey.Create(package.ResolveValue<ImmutableFontFamily, FontFamilyProperty>(path))));
        }

        public IObservable<IToolboxEditorState<FontFamilyKey>> StateChangedFromSource { get; }

        public void ChangeStateFromTarget(FontFamilyKey fontFamilyKey)
        {
            _commands.Bake(new SetChartObjectFontFamilyCommand(fontFamilyKey, _pageObjectKey)).Execute();
        }
    }
}
