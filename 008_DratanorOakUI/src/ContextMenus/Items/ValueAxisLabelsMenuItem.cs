/*
 * Builds a single "Value labels" check entry for one value axis, identified only by page object,
 * plot definition and value axis keys. Checking runs a SetLabelPlacementCommand that places that
 * axis's labels outside on every position for the given plot definition; unchecking sets
 * LabelPlacementNone. The check state is recomputed from each session pipeline result, starting
 * with the last one.
 */
using Dratanor.Foundation;
using Dratanor.Library.Functional;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior.HistoryCommands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Adapters;
using Dratanor.UI.WpfControls;
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using SetLabelPlacementCommand = Dratanor.Oak.Core.Commands.SetLabelPlacementCommand;

namespace Dratanor.Oak.UI.ContextMenus.Items
{
    public sealed class ValueAxisLabelsMenuItem : IContextMenuItem
    {
        private readonly PageObjectKey _pageObjectKey;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IUIManager _uiManager;
        private readonly ValueAxisKey _valueAxisKey;

        public ValueAxisLabelsMenuItem(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey,
            ValueAxisKey valueAxisKey, IUIManager uiManager)
        {
            _pageObjectKey = pageObjectKey;
            _plotDefinitionKey = plotDefinitionKey;
            _valueAxisKey = valueAxisKey;

            _uiManager = uiManager ?? throw new System.ArgumentNullException(nameof(uiManager));
        }

        /// <summary>
        /// Each step is wrapped in a maybe. A missing page object, a result that is not
        /// IModifiablePageObjectResult, or no labels for this axis all end as false. So, unlike the
        /// chart labels menu, every pipeline result produces a value for the callback.
        /// </summary>
        private bool ValueLabelsEnabled(ProjectResult result)
        {
            return result
                .FindPageObjectResult(_pageObjectKey)
                .PipeMaybe(x => x as IModifiablePageObjectResult)
                .PipeMaybe(x => x.Package.FindBySelector(new ValueAxisLabelSelector(_valueAxisKey)))
                .Pipe(x => x.HasValue && x.Value.Any());
        }

        /// <summary>
        /// StartWith feeds LastResult first, so the check box is set as soon as it subscribes
        /// instead of waiting for the next pipeline run.
        /// </summary>
        public object CreateMenuItem()
        {
            return new CheckableExtendedContextMenuItem(new CheckableItemVM(
                    checkCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                        new SetLabelPlacementCommand(
                            AxisLabelPlacementOutside.All,
                            new ValueAxisLabelCustomizationTarget(_valueAxisKey),
                            _plotDefinitionKey))),
                    uncheckCommand: new StatefulCommandAdapter(_uiManager.StatefulCommandHandlerContainer.Bake(
                        new SetLabelPlacementCommand(
                            LabelPlacementNone.Instance,
                            new ValueAxisLabelCustomizationTarget(_valueAxisKey),
                            _plotDefinitionKey))),
                    selectionChanged: (callback =>
                        _uiManager.Session.Pipeline
                            .StartWith(_uiManager.Session.Pipeline.LastResult)
                            .Select(ValueLabelsEnabled)
                            .Subscribe(callback))))
            {
                Header = "Value labels"
            };
        }
    }
}
