/*
 * Wraps a host design's slide master. The layout and guide collections are built over lambdas that
 * read the master afresh on each access, and DeepSynchronize passes down to both. Theme changes
 * are found by comparing snapshots: ReadTheme flattens the colour scheme's RGB values plus the
 * Latin major and minor font names into an array of strings, and SynchronizeTheme raises
 * ThemeChanged only when a new snapshot differs from the stored one. OnColorSchemeChanged stores
 * the snapshot and raises the event every time, so a later SynchronizeTheme does not report that
 * same change again.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Events;
using Dratanor.Office;

namespace Dratanor.PowerPoint.Augmentation
{
    /// <summary>
    /// A design's slide master: its layouts, guides and theme. Synchronizing the theme compares its
    /// colours and fonts with the last ones read and tells when they changed.
    /// </summary>
    internal sealed class SlideMaster : ISlideMasterInternal
    {
        private readonly PowerPoint.IDesign _coreDesign;
        private readonly CustomLayoutCollection _customLayouts;
        private readonly GuideCollection _guides;
        private EventSource<ISlideMaster, EventArgs> _themeChanged;
        private ImmutableArray<string> _themeSnapshot;

        internal SlideMaster(PowerPoint.IDesign coreDesign, IDispatcherGuard dispatcherGuard)
        {
            _coreDesign = coreDesign ?? throw new ArgumentNullException(nameof(coreDesign));
            _customLayouts = new CustomLayoutCollection(this, () => _coreDesign.SlideMaster.CustomLayouts, dispatcherGuard);
            _guides = new GuideCollection(() => _coreDesign.SlideMaster.Guides);
        }

        ICustomLayoutCollection ISlideMaster.CustomLayouts => _customLayouts;

        public ICustomLayoutCollectionInternal CustomLayouts => _customLayouts;

        public IGuideCollection Guides => _guides;

        public ITheme Theme => _coreDesign.SlideMaster.Theme;

        public IEvent<ISlideMaster, EventArgs> ThemeChanged => _themeChanged.Get();

        public void DeepSynchronize()
        {
            _customLayouts.DeepSynchronize();
            _guides.DeepSynchronize();
        }

        public void OnColorSchemeChanged()
        {
            _themeSnapshot = ReadTheme();
            _themeChanged.Raise(this, EventArgs.Empty);
        }

        public void SynchronizeTheme()
        {
            var snapshot = ReadTheme();
            // The first call finds the default, never assigned array and only records the
            // snapshot, so nothing is raised before a baseline exists; the comparison is element
            // by element and in order.
            var changed = !_themeSnapshot.IsDefault && !_themeSnapshot.SequenceEqual(snapshot);
            _themeSnapshot = snapshot;
            if (changed)
                _themeChanged.Raise(this, EventArgs.Empty);
        }

        private ImmutableArray<string> ReadTheme()
        {
            var theme = Theme;
            return theme.ColorScheme.Select(x => x.RGB.ToString())
                .Append(theme.FontScheme.MajorFont.Item(FontLanguageIndex.ThemeLatin).Name)
                .Append(theme.FontScheme.MinorFont.Item(FontLanguageIndex.ThemeLatin).Name)
                .ToImmutableArray();
        }
    }
}
