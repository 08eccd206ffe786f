/*
 * Builds a checkable context menu item for a value axis line. One baked history command sets the
 * axis line thickness to a manual 0.1, and the other sets it to 0. Both go through the UI
 * manager's stateful command handler container and are wrapped in adapters. The check state comes
 * from the session pipeline: the last result, then each later one, is narrowed to the modifiable
 * result for the stored page object and reduced to whether that axis line is visible.
 */
namespace Dratanor.Oak.UI.ContextMenus.Items
{
    using System;
    using System.Linq;
    using System.Reactive.Linq;
    using Dratanor.Foundation;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior.HistoryCommands;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Modification;
    using Dratanor.Oak.Core.Modification.Contexts;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.UI.Adapters;
    using Dratanor.UI.WpfControls;
    using Dratanor.Oak.Core.SyntaxStructure;
    using Dratanor.Oak.Core.SyntaxStructure.Properties;
    using Dratanor.Oak.Core.SyntaxStructure.Selectors;

    public sealed class ValueAxisLineMenuItem : IContextMenuItem
    {
        private readonly PageObjectKey _pageObjectKey;
        private readonly IUIManager _uiManager;
        private readonly ValueAxisKey _valueAxisKey;

        public ValueAxisLineMenuItem(ValueAxisKey valueAxisKey, PageObjectKey pageObjectKey, IUIManager uiManager)
        {
            _valueAxisKey = valueAxisKey;
            _pageObjectKey = pageObjectKey;
            _uiManager = uiManager ?? throw new ArgumentNullException("uiManager");
        }

        /// <summary>
        /// Looks up every line matching the axis selector in the result's package and resolves each
        /// line's thickness; Distinct only collapses repeated values before the All check. For
        /// example, thicknesses 0.1 and 0.1 give true, while 0.1 and 0 give false.
        /// </summary>
        private bool LineIsVisible(IModifiablePageObjectResult result, ValueAxisKey valueAxisKey)
        {
            // Mixed thicknesses count as visible only when all are above zero, and when no line
            // matches the selector the axis line counts as hidden.
            return result.Package
                         .FindBySelector(new ValueAxisSelector(_valueAxisKey))
                         .Select(x => result.Package.ResolveValue<double, LineThicknessProperty>(x))
                         .Distinct()
                         .DefaultIfEmpty(0)
                         .All(t => t > 0);
        }

        /// <summary>
        /// Each call builds a new menu item with freshly baked commands; the pipeline subscription
        /// is created only when the item invokes the function with a callback.
        /// </summary>
        public object CreateMenuItem()
        {
            // StartWith feeds the pipeline's LastResult first, so the check state is set at once
            // instead of waiting for the next result. Results without the page object, or whose
            // page object result is not modifiable, are filtered out, which leaves the previous
            // check state in place. The callback function returns the subscription from Subscribe.
            return new CheckableExtendedContextMenuItem(new CheckableItemVM(
                                                            new StatefulCommandAdapter(
                                                                _uiManager
                                                                    .StatefulCommandHandlerContainer
                                                                    .Bake(
                                                                        new SetValueAxisLineThicknessHistoryCommand(
                                                                            ModableValue<double>.Manual(0.1),
                                                                            _valueAxisKey))),
                                                            new StatefulCommandAdapter(
                                                                _uiManager
                                                                    .StatefulCommandHandlerContainer
                                                                    .Bake(
                                                                        new SetValueAxisLineThicknessHistoryCommand(
                                                                            ModableValue<double>.Manual(0),
                                                                            _valueAxisKey))),
                                                            callback =>
                                                                _uiManager.Session.Pipeline.StartWith(
                                                                              _uiManager.Session.Pipeline
                                                                                        .LastResult)
                                                                          .Select(
                                                                              x =>
                                                                                  x.FindPageObjectResult(_pageObjectKey))
                                                                          .Where(x => x.HasValue)
                                                                          .Select(x => x.Value)
                                                                          .OfType<IModifiablePageObjectResult>()
                                                                          .Select(x => LineIsVisible(x, _valueAxisKey))
                                                                          .Subscribe(callback)))
            {
                Header = "Axis line"
            };
        }
    }
}
