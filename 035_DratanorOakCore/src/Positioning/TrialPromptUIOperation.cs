/*
 * UI operation carrying trial days and length whose outcome is reported by calling one of Upgrade,
 * Downgrade or Close. GetResult hands back a task that completes with that choice.
 */
using Dratanor.Oak.Core.Licensing.UI;
using Dratanor.WebApi.Models;
using System;
using System.Threading.Tasks;

namespace Dratanor.Oak.Core.Positioning
{
    public sealed class TrialPromptUIOperation : IUIOperation
    {

        #region Fields
        TaskCompletionSource<Result> _tcs;
        #endregion


        #region Constructor
        public TrialPromptUIOperation(int daysLeft, int length, ILicenseUnitInformation licenseUnitInformation)
        {
            DaysLeft = daysLeft;
            // Length is raised to DaysLeft when it is smaller, so length 14 with 20 days left
            // gives 20.
            Length = Math.Max(length, daysLeft);
            Information = licenseUnitInformation;
            _tcs = new TaskCompletionSource<Result>();
        }
        #endregion

        #region Properties
        public int DaysLeft { get; }
        public ILicenseUnitInformation Information { get; }
        public int Length { get; }
        #endregion

        #region Public Methods
        /// <summary>
        /// SetResult throws InvalidOperationException once a result is set, so only the first of
        /// Close, Downgrade or Upgrade succeeds; any later call throws.
        /// </summary>
        public void Close() => _tcs.SetResult(Result.None);

        public void Downgrade() => _tcs.SetResult(Result.Downgrade); 
        public Task<Result> GetResult() => _tcs.Task;

        public void Upgrade() => _tcs.SetResult(Result.Upgrade);
        #endregion


        #region Enum
        public enum Result { Upgrade, Downgrade, None };
        #endregion
    }
}
