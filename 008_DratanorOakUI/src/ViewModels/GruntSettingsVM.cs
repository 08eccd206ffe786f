namespace Dratanor.Oak.UI.ViewModels
{
    using System;
    using Dratanor.Library.MVVM;
    using Dratanor.Oak.Core.Commands;

    /// <summary>
    /// The settings screen, opened at the section asked for. Its one page is the licence page: no
    /// file describes the other sections' pages (support, download center, preferences,
    /// localization, diagnostics, connections), so a request for one of them opens the screen on
    /// the licence page too.
    /// </summary>
    public sealed class GruntSettingsVM : ViewModelBase, IViewable, IDisposable
    {
        public GruntSettingsVM(GruntSettingsMode mode, LicenseVM license)
        {
            Mode = mode;
            License = license ?? throw new ArgumentNullException(nameof(license));
        }

        public LicenseVM License { get; }

        /// <summary>
        /// The section the screen was asked to open at.
        /// </summary>
        public GruntSettingsMode Mode { get; }

        public void Dispose() => License.Dispose();
    }
}
