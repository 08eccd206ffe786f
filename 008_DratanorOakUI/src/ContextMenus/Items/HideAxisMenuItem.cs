/*
 * Builds the "Hide" context menu entry, which deletes an axis but keeps its tracks; the entry is
 * enabled only while the axis still shows something. Visibility is read from the project
 * pipeline's last result. The page object and the plot definition are looked up by key. The
 * customization target's selector is then evaluated against the result package to check line
 * thickness and text-flow annotations. The delete command is baked whether or not the entry ends
 * up enabled.
 */
using Dratanor.Library.Meta;
using Dratanor.UI.WpfControls;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Adapters;
using System;
using System.Linq;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public sealed class HideAxisMenuItem : IContextMenuItem
    {
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly PageObjectKey _pageObjectKey;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IProjectPipeline _projectPipeline;
        private readonly IStaticCustomizationTarget _target;

        public HideAxisMenuItem(IStaticCustomizationTarget target, IStatefulCommandHandlerContainer commands, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, IProjectPipeline projectPipeline)
        {
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
            _plotDefinitionKey = plotDefinitionKey;
            _pageObjectKey = pageObjectKey;
            _projectPipeline = projectPipeline;
        }

        /// <summary>
        /// Returns false whenever a lookup fails. If the page object or plot definition is missing
        /// from the last pipeline result, the entry is disabled instead of throwing.
        /// </summary>
        private Boolean AxisIsVisible()
        {
            var pageObjectResultMaybe = _projectPipeline.LastResult.FindPageObjectResult<IModifiablePageObjectResult>(_pageObjectKey);
            if (!pageObjectResultMaybe.HasValue)
                return false;

            var plotDefinitionMaybe = pageObjectResultMaybe.Value.PageObject.FindPlotDefinition(_plotDefinitionKey);
            if (!plotDefinitionMaybe.HasValue)
                return false;

            // Only static styling plots describe the style 
            if (!(plotDefinitionMaybe.Value is IStaticStylePlotDefinition))
                return false;

            var package = pageObjectResultMaybe.Value.Package;
            var baseSelector = _target.GetSelector();
            // The nodes matched by the target's selector are the ones whose resolved properties
            // decide visibility.
            var baseSelectorResult = package.FindBySelector(baseSelector);

            // Check if line has zero width
            var candidates = from x in baseSelectorResult
                             let lineThickness = package.ResolveValue<double, LineThicknessProperty>(x)
                                 select lineThickness;


            // Any node with a positive resolved line thickness counts as a drawn line; for
            // example, thicknesses [0, 1.5] return true. An empty match or all-zero thicknesses
            // fall through to the annotation check.
            if (candidates.Any(x => x > 0))
                return true;

            // With no visible line, the axis still counts as visible if any descendant of the
            // selected nodes carries a TextFlowSyntaxAnnotation; AllSelector requires both
            // conditions to hold.
            var dataColumnSelector = new AllSelector(new DescendantsOfSelector(baseSelector), new AnnotationTypeSelector<TextFlowSyntaxAnnotation>());
            var dataColumnSelectorResult = package.FindBySelector(dataColumnSelector);

            if (dataColumnSelectorResult.Any())
                return true;

            return false;
        }

        public Object CreateMenuItem()
        {
            const String prompt = "Hide";
            // Visibility is computed on each CreateMenuItem call and only sets IsEnabled. The
            // command below is built either way.
            var isEnabled = AxisIsVisible();

            // Delete only the axis, but leave its tracks untouched
            var command = _commands.Bake(new DeleteAxisCommand(_target, _plotDefinitionKey));

            return new ExtendedContextMenuItem { Command = new StatefulCommandAdapter(command), Header = prompt, IsEnabled = isEnabled, Icon = AbstractIcons.Hidden };
        }
    }
}
