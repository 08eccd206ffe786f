/*
 * Backs a toggle that turns the tickmarks of one value axis on or off. Set derives the axis key
 * from the customization target and passes the page object key to the base toggle. UpdateState
 * reads the axis settings through the result inspector to report whether tickmarks are shown. The
 * two Execute overrides bake and run a SetValueAxisTickmarkPositionCommand for the first axis key.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.UI.Services;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class ValueAxisTickmarkToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel, IViewable
    {
        private readonly IResultInspector _resultInspector;
        private readonly IStatefulCommandHandlerContainer _commands;
        /// <summary>
        /// Holds zero or one key, as GetKeysFromTarget returns; an empty array makes each [0] index
        /// below throw.
        /// </summary>
        private ImmutableArray<ValueAxisKey> _valueAxisKeys = ImmutableArray<ValueAxisKey>.Empty;

        private bool _useHorizontalIcon = false;

        /// <summary>
        /// Set on each UpdateState that finds axis settings, from whether the first axis runs
        /// horizontally.
        /// </summary>
        public bool UseHorizontalIcon
        {
            get { return _useHorizontalIcon; }
            set { SetAndNotifyPropertyChanged(ref _useHorizontalIcon, value); }
        }
        public ValueAxisTickmarkToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands) : base(resultInspector)
        {
            _resultInspector = resultInspector;
            _commands = commands;

            TooltipDisabled = "Add tickmarks";
            TooltipEnabled = "Remove tickmarks";
        }

        /// <summary>
        /// Only a SingleValueAxisCustomizationTarget gives a key; anything else, null included,
        /// gives an empty array.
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
        /// Sets the first axis's tickmark position to None. Unlike the label command, this one
        /// needs no plot key.
        /// </summary>
        protected override void ExecuteDisabled()
        {
            if (_valueAxisKeys.Length > 1)
                throw new NotImplementedException("Multiple axis is not implemented.");

            _commands.Bake<SetValueAxisTickmarkPositionCommand>(
                new SetValueAxisTickmarkPositionCommand(TickmarkPosition.None, _valueAxisKeys[0])).Execute();
        }

        /// <summary>
        /// Always chooses Outside as the position when turning tickmarks on.
        /// </summary>
        protected override void ExecuteEnabled()
        {
            if (_valueAxisKeys.Length > 1)
                throw new NotImplementedException("Multiple axis is not implemented.");

            _commands.Bake<SetValueAxisTickmarkPositionCommand>(
                new SetValueAxisTickmarkPositionCommand(TickmarkPosition.Outside, _valueAxisKeys[0])).Execute();
        }

        public void Set(PageObjectKey pageObjectKey, IStaticCustomizationTarget target)
        {
            _valueAxisKeys = GetKeysFromTarget(target);
            // The keys are replaced before the base Set call, so they are current when it runs.
            Set(pageObjectKey);
        }

        protected override sealed bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            if (_valueAxisKeys.Length > 1)
                throw new NotImplementedException("Multiple axis is not implemented.");

            // The ?. operator makes a failed settings lookup and a missing ValueAxisSettings both
            // give null. In that case the toggle reports false and UseHorizontalIcon keeps its
            // previous value.
            var modifier = _resultInspector.FindValueAxisSettings(_valueAxisKeys[0])?.ValueAxisSettings;
            if (modifier == null)
                return false;

            UseHorizontalIcon = ToolboxHelper.IsValueAxisHorizontal(_resultInspector, pageObjectResult, _valueAxisKeys[0]);
            // Any position other than None counts as tickmarks shown, so only None reports false.
            return modifier.TickPosition != TickmarkPosition.None;
        }
    }
}
