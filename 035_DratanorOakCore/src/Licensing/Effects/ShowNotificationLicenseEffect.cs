/*
 * Posts the text as a warning notification, with no commands, through the global UI manager and
 * returns a NoLicenseMessage. The returned task is already complete, so nothing waits for the
 * notification.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Warns the user about the licence in the first active window.
    /// </summary>
    public sealed class ShowNotificationLicenseEffect : ILicenseEffect<IGlobalUIManager>
    {
        public ShowNotificationLicenseEffect(string text)
        {
            this.Text = text ?? throw new ArgumentNullException(nameof(text));
        }

        public string Text
        {
            get;
        }

        /// <inheritdoc/>
        public Task<ILicenseMessage> Run(IGlobalUIManager globalUIManager)
        {
            // The second argument of the callback is ignored; only the handler is used to run the
            // notification.
            globalUIManager.ExecuteOnFirstActiveWindow((handler, _) => handler.Execute(new UINotificationOperation(this.Text, AppNotificationType.Warning, FunctionalList<IAppNotificationCommand>.Empty, null)));
            return Task.FromResult<ILicenseMessage>(new NoLicenseMessage());
        }
    }
}
