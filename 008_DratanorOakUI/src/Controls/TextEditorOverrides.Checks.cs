using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// A value counts as overridden when any of the label's text flows takes it from static
    /// formatting or a modifier rather than from the default style: the same origins for which
    /// NodePathStyleModule.ExtractTextStyle clears the inline run styling of the edited text.
    /// </summary>
    public partial record TextEditorOverrides
    {
        private static bool IsBoldOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            nodes.Any(x => result.ResolveContainer<FontWeight, FontWeightProperty>(x).Origin >= PropertyOrigin.StaticFormatting);

        private static bool IsItalicOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            nodes.Any(x => result.ResolveContainer<FontStyle, FontStyleProperty>(x).Origin >= PropertyOrigin.StaticFormatting);

        private static bool IsFontSizeOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            nodes.Any(x => result.ResolveContainer<double, FontSizeProperty>(x).Origin >= PropertyOrigin.StaticFormatting);

        private static bool IsUnderlineOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            nodes.Any(x => result.ResolveContainer<bool, FontUnderlineProperty>(x).Origin >= PropertyOrigin.StaticFormatting);

        private static bool IsFontFamilyOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            nodes.Any(x => result.ResolveContainer<ImmutableFontFamily, FontFamilyProperty>(x).Origin >= PropertyOrigin.StaticFormatting);

        private static bool IsForegroundOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            nodes.Any(x => result.ResolveContainer<Color, ForegroundProperty>(x).Origin >= PropertyOrigin.StaticFormatting);
    }
}
