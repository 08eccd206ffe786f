/*
 * Gives a notification a single command that hands a prebuilt add-chapter command to the supplied
 * handler container, bakes it and executes it, so the user can insert an agenda chapter.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Library.Commands;
using System.Windows.Input;


namespace Dratanor.Oak.UI.ViewModels.Notifications
{
    public sealed class NoAgendaChaptersNotificationVM : ViewModelBase
    {
        public NoAgendaChaptersNotificationVM(PageObjectKey pageObjectKey, IStatefulCommandHandlerContainer commands)
        {
            var command = InsertAgendaChapterCommand.AddChapterObject();
            this.AddAChapterCommand = new RelayCommand(() => commands.Bake(command).Execute());
        }

        public ICommand AddAChapterCommand { get; }
    }
}
