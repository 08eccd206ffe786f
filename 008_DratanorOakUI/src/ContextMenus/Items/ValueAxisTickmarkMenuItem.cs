/*
 * Builds a checkable context menu item for a value axis's tick marks. Its two baked commands set
 * the tickmark position to Outside and to None for the stored axis key, each through the UI
 * manager's stateful command handler container. The check state follows the session pipeline,
 * starting with its last result. It is true whenever the project's settings for that axis hold any
 * tickmark position other than None.
 */
namespace Dratanor.Oak.UI.ContextMenus.Items
{
    using System;
    using System.Reactive.Linq;
    using Dratanor.Foundation;
    using Dratanor.Oak.Core;
    using Dratanor.Oak.Core.Behavior.HistoryCommands;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.Enums;
    using Dratanor.Oak.Core.Modification.Contexts;
    using Dratanor.Oak.Core.Modification.Modifiers;
    using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
    using Dratanor.Oak.Core.Processes;
    using Dratanor.Oak.UI.Adapters;
    using Dratanor.UI.WpfControls;

    public sealed class ValueAxisTickmarkMenuItem : IContextMenuItem
    {
        private readonly IUIManager _uiManager;
        private readonly ValueAxisKey _valueAxisKey;

        public ValueAxisTickmarkMenuItem(ValueAxisKey valueAxisKey, IUIManager uiManager)
        {
            _valueAxisKey = valueAxisKey;
            _uiManager = uiManager ?? throw new ArgumentNullException("uiManager");
        }

        /// <summary>
        /// Returns false when the project has no settings for the axis, so a missing axis shows as
        /// unchecked. Otherwise any position other than None, such as Outside, counts as enabled.
        /// The axis is chosen by the key parameter, not by the field.
        /// </summary>
        private bool TickMarksEnabled(ProjectResult result, ValueAxisKey valueAxisKey)
        {
            Maybe<FindResult<ValueAxisSettings>> maybeSettings = result.Project.FindValueAxisSettings(valueAxisKey);
            if (!maybeSettings.HasValue)
            {
                return false;
            }

            return maybeSettings.Value.Result.TickPosition != TickmarkPosition.None;
        }

        /// <summary>
        /// Unlike the axis line item, every pipeline result is mapped directly with no filtering,
        /// so each new result yields a fresh check state. StartWith supplies LastResult first, so
        /// the item reflects the current project as soon as the subscription begins.
        /// </summary>
        public object CreateMenuItem()
        {
            // The first command always writes Outside, whatever non-None position the axis had
            // before it was set to None.
            return new CheckableExtendedContextMenuItem(new CheckableItemVM(
                                                            new StatefulCommandAdapter(
                                                                _uiManager
                                                                    .StatefulCommandHandlerContainer
                                                                    .Bake(
                                                                        new
                                                                            Dratanor.Oak.Core.Commands.SetValueAxisTickmarkPositionCommand(
                                                                                TickmarkPosition.Outside,
                                                                                _valueAxisKey))),
                                                            new StatefulCommandAdapter(
                                                                _uiManager
                                                                    .StatefulCommandHandlerContainer
                                                                    .Bake(
                                                                        new
                                                                            Dratanor.Oak.Core.Commands.SetValueAxisTickmarkPositionCommand(
                                                                                TickmarkPosition.None,
                                                                                _valueAxisKey))),
                                                            callback =>
                                                                _uiManager.Session.Pipeline.StartWith(
                                                                              _uiManager.Session.Pipeline.LastResult)
                                                                          .Select(
                                                                              x =>
                                                                                  TickMarksEnabled(
                                                                                      x,
                                                                                      _valueAxisKey))
                                                                          .Subscribe(callback)))
            {
                Header = "Tick marks"
            };
        }
    }
}
