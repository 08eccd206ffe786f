/*
 * Carries a warning's text and severity for a floating editor, along with an optional support
 * link. GotoSupport is created only when a link is given and stays null otherwise.
 */
using Dratanor.Library.Commands;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.NotificationSystem;
using System.Diagnostics;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class FloatingEditorWarningVM : ViewModelBase
    {
        public string Description { get; }
        public ICommand GotoSupport { get; }
        public NotificationSeverity Severity { get; }
        public string SupportLink { get; }

        public FloatingEditorWarningVM(string description, NotificationSeverity severity, string supportLink = null)
        {
            Description = description;
            Severity = severity;
            SupportLink = supportLink;

            if (supportLink != null)
            {
                GotoSupport = new RelayCommand(() => GotoSupportLink(supportLink));
            }
        }

        private void GotoSupportLink(string supportLink)
        {
            // The link is handed to the process launcher as the file name to start.
            ProcessStartInfo processStartInfo = new ProcessStartInfo(supportLink);

            Process.Start(processStartInfo);
        }
    }
}
