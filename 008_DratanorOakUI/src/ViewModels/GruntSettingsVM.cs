namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Commands;

    /// <summary>
    /// The settings screen, opened at the section asked for: the download center shows its page,
    /// every other section the licence page. No file describes the pages of the support,
    /// preferences, localization, diagnostics and connections sections, so they are not written.
    /// </summary>
    public sealed class GruntSettingsVM : ViewModelBase, IViewable, IDisposable
    {
        public GruntSettingsVM(GruntSettingsMode mode, LicenseVM license, DownloadCenterVM downloadCenter)
        {
            Mode = mode;
            License = license ?? throw new ArgumentNullException(nameof(license));
            DownloadCenter = downloadCenter ?? throw new ArgumentNullException(nameof(downloadCenter));
        }

        public DownloadCenterVM DownloadCenter { get; }

        public LicenseVM License { get; }

        /// <summary>
        /// The section the screen was asked to open at.
        /// </summary>
        public GruntSettingsMode Mode { get; }

        public void Dispose()
        {
            License.Dispose();
            DownloadCenter.Dispose();
        }
    }
}
