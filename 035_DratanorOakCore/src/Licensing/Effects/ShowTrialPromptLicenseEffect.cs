using System;
using System.Threading.Tasks;
using Dratanor.Oak.Core.Licensing.Messages;
using Dratanor.Oak.Core.Positioning;
using Dratanor.WebApi.Models;

namespace Dratanor.Oak.Core.Licensing.Effects
{
    /// <summary>
    /// Shows the days left of a trial in the first active window; the user may keep the trial or
    /// downgrade to a reader licence.
    /// </summary>
    public sealed class ShowTrialPromptLicenseEffect : ILicenseEffect<IGlobalUIManager>
    {
        public ShowTrialPromptLicenseEffect(int daysLeft, string emailAddress, ILicenseUnitInformation information)
        {
            this.DaysLeft = daysLeft;
            this.EmailAddress = emailAddress ?? throw new ArgumentNullException(nameof(emailAddress));
            this.Information = information ?? throw new ArgumentNullException(nameof(information));
        }

        public int DaysLeft
        {
            get;
        }

        public string EmailAddress
        {
            get;
        }

        public ILicenseUnitInformation Information
        {
            get;
        }

        /// <summary>
        /// The licence unit gives no trial length, so the prompt's length is the days left.
        /// </summary>
        public async Task<ILicenseMessage> Run(IGlobalUIManager globalUIManager)
        {
            var prompt = new TrialPromptUIOperation(this.DaysLeft, this.DaysLeft, this.Information);
            globalUIManager.ExecuteOnFirstActiveWindow((handler, _) => handler.Execute(prompt));

            return await prompt.GetResult() == TrialPromptUIOperation.Result.Downgrade
                ? new DowngradeToReaderMessage()
                : new NoLicenseMessage();
        }
    }
}
