/*
 * Backs one logo suggestion for a modifier: Set supplies the modifier key, a name and a pending
 * resource task, and InsertCommand bakes and executes an AddLogoToModifierCommand with them. When
 * the task completes, the preview receives the resource if it is an image.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Dratanor.Oak.UI.Services;
using IImageResource = Dratanor.Oak.Core.Resources.ResourceItems.IImageResource;

namespace Dratanor.Oak.UI.ViewModels.Modifiers
{
    public sealed class LogoSuggestionVM : ViewModelBase, IInjectableViewModel
    {
        readonly IStatefulCommandHandlerContainer _commands;
        public LogoSuggestionVM(IStatefulCommandHandlerContainer commands, IViewModelFactory viewModelFactory) {
            _commands = commands;
            Preview = viewModelFactory.Create<CalculatedValue.ImageResourcePreviewVM>();
            InsertCommand = new RelayCommand(OnInsertCommand);
        }

        public ICommand InsertCommand { get; }
        public ModifierKey? ModifierKey { get; private set; }
        public string Name { get; private set; }
        public CalculatedValue.ImageResourcePreviewVM Preview { get; }
        public NotifyTask<IResourceItem> Resource { get; private set; }

        /// <summary>
        /// Returns quietly until Set has supplied a key, a name and a resource, so invoking the
        /// command before Set does nothing.
        /// </summary>
        void OnInsertCommand() {
            if (!ModifierKey.HasValue) return;
            if (Name == null) return;
            if (Resource == null) return;

            var command = new AddLogoToModifierCommand(ModifierKey.Value, Name, Resource.Result);
            _commands.Bake(command).Execute();
        }
        public void Set(ModifierKey modifierKey, string name, Task<IResourceItem> resourceItemTask) {
            ModifierKey = modifierKey;
            Name = name;

            // The continuation runs only when the task completes successfully, and it runs
            // synchronously on the completing thread. A non-image result leaves the previous
            // preview unchanged.
            resourceItemTask.ContinueWith(x => {
                if (x.Result is IImageResource res) {
                    Preview.ImageResource = res;
                }
            }, TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously);

            Resource = NotifyTask.Create(resourceItemTask);
            // Preview is not listed here because its own ImageResource is updated when the task
            // finishes.
            NotifyPropertyChanged(
                nameof(ModifierKey),
                nameof(Name),
                nameof(Resource)
            );
        }
    }
}
