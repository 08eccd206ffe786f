/*
 * Base for a tri-state toggle whose State triggers actions and can be synced from a project
 * result. A value set through State runs ExecuteEnabled or ExecuteDisabled, while Update refreshes
 * State without running either action.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public abstract class FloaterToggleVM  : ViewModelBase
    {
        private bool? _state;
        private bool _supressNullState = true;

        protected FloaterToggleVM()
        {
        }

        public bool? State
        {
            get => _state;

            set
            {
                // A null set through the property is turned into false, so it runs ExecuteDisabled
                // whenever that changes the stored state.
                if (_supressNullState && !value.HasValue)
                {
                    value = false;
                }

                if (SetAndNotifyPropertyChanged(ref _state, value, nameof(State)) && _state.HasValue)
                {
                    if (_state.Value == true)
                    {
                        ExecuteEnabled();
                    }
                    else
                    {
                        ExecuteDisabled();
                    }
                }
            }
        }

        public string TooltipDisabled { get; protected set; }
        public string TooltipEnabled { get; protected set; }

        protected abstract void ExecuteDisabled();

        protected abstract void ExecuteEnabled();

        protected abstract bool? ParseResult(ProjectResult result);

        public void Update(ProjectResult result)
        {
            // Writes the field directly, so a null result stays null and no Execute action runs.
            _state = ParseResult(result);
            OnPropertyChanged(nameof(State));
        }
    }
}
