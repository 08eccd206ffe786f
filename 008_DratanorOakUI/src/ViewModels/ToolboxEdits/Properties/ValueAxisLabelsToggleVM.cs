/*
 * Backs a toggle that shows or hides the labels of one value axis of a plot. Set stores the plot
 * key and the axis keys taken from the customization target, then passes the page object key to
 * the base toggle. UpdateState reads the axis orientation and whether labels exist from a page
 * object result. The two Execute overrides bake and run a SetLabelVisibilityCommand for the first
 * axis key.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.UI.Services;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class ValueAxisLabelsToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel, IViewable
    {
        /// <summary>
        /// Container through which each SetLabelVisibilityCommand is baked and then executed.
        /// </summary>
        private readonly IStatefulCommandHandlerContainer _commands;
        private readonly IResultInspector _resultInspector;
        /// <summary>
        /// Starts empty and is replaced by Set; it holds zero or one key, since GetKeysFromTarget
        /// never returns more.
        /// </summary>
        private ImmutableArray<ValueAxisKey> _valueAxisKeys = ImmutableArray<ValueAxisKey>.Empty;

        /// <summary>
        /// Stays null until Set is called, and while it is null both Execute overrides return
        /// without issuing a command.
        /// </summary>
        private PlotDefinitionKey? _plotDefinitionKey = null;

        private bool _useHorizontalIcon = false;

        /// <summary>
        /// Recomputed on each UpdateState from the first axis's orientation, raising change
        /// notification through SetAndNotifyPropertyChanged.
        /// </summary>
        public bool UseHorizontalIcon
        {
            get { return _useHorizontalIcon; }
            set { SetAndNotifyPropertyChanged(ref _useHorizontalIcon, value); }
        }

        public ValueAxisLabelsToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector)
        {
            _resultInspector = resultInspector;
            _commands = commands;

            TooltipDisabled = "Add labels";
            TooltipEnabled = "Remove labels";
        }

        /// <summary>
        /// Only a SingleValueAxisCustomizationTarget yields a key. Any other target, null included,
        /// falls to default and gives an empty array, after which the [0] index in the other
        /// methods throws.
        /// </summary>
        private ImmutableArray<ValueAxisKey> GetKeysFromTarget(IStaticCustomizationTarget target)
        {
            switch (target)
            {
                case SingleValueAxisCustomizationTarget svT:
                    return ImmutableArray.Create(svT.ValueAxisKey);
                default:
                    return ImmutableArray<ValueAxisKey>.Empty;
            }
        }

        /// <summary>
        /// Bakes and runs a command that sets label visibility to false for the first axis in the
        /// stored plot.
        /// </summary>
        protected override void ExecuteDisabled()
        {
            if (_plotDefinitionKey is null)
                return;

            if (_valueAxisKeys.Length > 1)
                throw new NotImplementedException("Multiple axis is not implemented.");

            _commands.Bake<SetLabelVisibilityCommand>(
                new SetLabelVisibilityCommand(
                    false,
                    new ValueAxisLabelCustomizationTarget(_valueAxisKeys[0]),
                    _plotDefinitionKey.Value)).Execute();
        }

        /// <summary>
        /// Mirrors ExecuteDisabled but passes visibility true.
        /// </summary>
        protected override void ExecuteEnabled()
        {
            if (_plotDefinitionKey is null)
                return;

            if (_valueAxisKeys.Length > 1)
                throw new NotImplementedException("Multiple axis is not implemented.");

            _commands.Bake<SetLabelVisibilityCommand>(
                new SetLabelVisibilityCommand(
                    true,
                    new ValueAxisLabelCustomizationTarget(_valueAxisKeys[0]),
                    _plotDefinitionKey.Value)).Execute();
        }

        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            // Both fields are assigned before the base Set call, so they are already in place when
            // it runs.
            _plotDefinitionKey = plotDefinitionKey;
            _valueAxisKeys = GetKeysFromTarget(target);
            Set(pageObjectKey);
        }

        protected override sealed bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            if (_valueAxisKeys.Length > 1)
                throw new NotImplementedException("Multiple axis is not implemented.");

            UseHorizontalIcon = ToolboxHelper.IsValueAxisHorizontal(_resultInspector, pageObjectResult, _valueAxisKeys[0]);
            // Reports true when the package contains at least one element matching a label
            // selector for the first axis.
            return pageObjectResult.Package.FindBySelector(new ValueAxisLabelSelector(_valueAxisKeys[0])).Any() == true;
        }
    }
}
