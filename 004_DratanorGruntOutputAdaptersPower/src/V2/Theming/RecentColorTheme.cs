/*
 * Color theme that mirrors the presentation's extra colors list. Its color group is filled from
 * that list when the theme is built and refilled on every GetColorGroup and Add call, so it picks
 * up changes made to the list elsewhere. Add hands an Office RGB form of the color to the list;
 * TryMove does this only for a color already in the group.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.V2.Theming {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows.Media;
    using Oak.Core.Theming;
    using Dratanor.PowerPoint.Augmentation;
    using Dratanor.Library.Extensions;


    /// <summary>
    /// Theme for recently used colors
    /// <remarks>This allows the user to move a color to the front of the line.</remarks>
    /// </summary>
    internal sealed class RecentColorTheme : IColorTheme, IUpdateableColorTheme {
        private readonly ColorGroup _colorGroup;
        private readonly IExtraColors _extraColors;
        private readonly string _name;

        public RecentColorTheme(
            string name,
           IExtraColors extraColors
            ) {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _extraColors = extraColors ?? throw new ArgumentNullException(nameof(extraColors));

            var colors = GetRecentColors();
            // The same ColorGroup object is kept for the theme's whole lifetime, and later
            // refreshes replace its colors through UpdateColors.
            _colorGroup = new ColorGroup(colors);
        }

        public string Name => _name;

        public void Add(Color color) {
            _extraColors.Add(color.ToColor().ToOfficeRGB());
            RefreshColors();
        }

        public IColorGroup GetColorGroup() {
            RefreshColors();
            return _colorGroup;
        }

        /// <summary>
        /// Lazy iterator: the extra colors are read when the sequence is enumerated, not when this
        /// method returns.
        /// </summary>
        private IEnumerable<IColorPack> GetRecentColors() {
            // NOTE: This can't guranteed to work at this point since the collection can't be observed ATM
            foreach (var color in _extraColors) {
                yield return new DefaultColorPack(color.ToColor().ToWpf());
            }
        }

        private void RefreshColors() {
            var colors = GetRecentColors();
            _colorGroup.UpdateColors(colors);
        }

        public bool TryMove(Color color) {
            // Checks the group as it was last refreshed, so a color added to the list by other
            // code is not found until the next refresh.
            if (_colorGroup.Colors.Any(pack => pack.BaseColor == color)) {
                this.Add(color);
                return true;
            }
            return false;
        }
    }
}
