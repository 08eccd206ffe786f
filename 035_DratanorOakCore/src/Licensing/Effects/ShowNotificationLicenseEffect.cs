using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.Oak.Core.Positioning;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Tells the user about the licence in the first active window.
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
            globalUIManager.ExecuteOnFirstActiveWindow((handler, _) => handler.Execute(new UINotificationOperation(this.Text, () => { })));
            return Task.FromResult<ILicenseMessage>(new NoLicenseMessage());
        }
    }
}
