/*
 * Builds `PageSettings` for a slide from its custom layout. The settings hold the layout's width
 * and height, a default font key taken from the slide master theme's primary font, and a colour
 * collection. That collection holds the slide background colour plus ten theme scheme colours in a
 * fixed order. The background falls back to white when it is not a solid brush or reading it
 * throws. The font falls back to `FontFamilyKey.Invalid` when the theme has no primary font.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Logging;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Theming.Colors;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    using Dratanor.Foundation;
    using Dratanor.Office;

    using Logger = Dratanor.Logging.Logger;

    public class PageSettingsFactory : IPageSettingsFactory
    {
        /// <summary>
        /// The base colour array follows this order: Light1, Light2, Dark1, Dark2, then Accent1 to
        /// Accent6. Reordering this list reorders the array.
        /// </summary>
        private static IEnumerable<ThemeColorSchemeIndex> BaseColorIndices()
        {
            yield return ThemeColorSchemeIndex.Light1;
            yield return ThemeColorSchemeIndex.Light2;
            yield return ThemeColorSchemeIndex.Dark1;
            yield return ThemeColorSchemeIndex.Dark2;
            yield return ThemeColorSchemeIndex.Accent1;
            yield return ThemeColorSchemeIndex.Accent2;
            yield return ThemeColorSchemeIndex.Accent3;
            yield return ThemeColorSchemeIndex.Accent4;
            yield return ThemeColorSchemeIndex.Accent5;
            yield return ThemeColorSchemeIndex.Accent6;
        }

        private static FontFamilyKey ResolveDefaultFontKey(ICustomLayout customLayout)
        {
            var primaryFont = customLayout.SlideMaster.Theme.GetPrimaryFont();
            return primaryFont.HasValue
                       ? new FontFamilyKey(primaryFont.Value.Name)
                       : FontFamilyKey.Invalid;
        }

        /// <summary>
        /// Any exception while reading the background is logged and turned into white, so page
        /// settings are still produced.
        /// </summary>
        private static global::Grunt.Chromatics.Color ResolvePageBackgroundColor(ISlide slide)
        {
            try
            {
                return slide.Background is SolidColorBrush solidColorBrush
                           ? solidColorBrush.Color.ToColor()
                           : global::Grunt.Chromatics.Colors.White;
            }
            catch(Exception e)
            {
                Logger.Log(e);
                return global::Grunt.Chromatics.Colors.White;
            }
        }

        private static PowerPointThemeBaseColorCollection ResolvePageColors(ISlide slide)
        {
            var c = ResolvePageBackgroundColor(slide);

            var colorScheme = slide.CustomLayout.SlideMaster.Theme.ColorScheme;
            // Scheme colours come back as BGR-packed values, so they are converted with `FromBGR`
            // before `ToColor`.
            var baseColors = BaseColorIndices()
                .Select(i => OfficeRGB.FromBGR(colorScheme.Colors(i).RGB).ToColor())
                .ToImmutableArray();

            var collection = new PowerPointThemeBaseColorCollection(c, baseColors);
            return collection;
        }

        public PageSettings CreatePageSettings(ISlide slide)
        {
            var customLayout = slide.CustomLayout;
            var defaultFontKey = ResolveDefaultFontKey(customLayout);

            var pagebaseColors = ResolvePageColors(slide);

            // Page size comes from the custom layout, not from the slide itself.
            return new PageSettings(customLayout.Width, customLayout.Height, defaultFontKey, pagebaseColors, null);
        }
    }
}
