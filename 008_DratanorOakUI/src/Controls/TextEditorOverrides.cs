/*
 * Builds seven flags recording which text formatting properties are overridden for a syntax node
 * path. FromPath gathers the path's text flow annotation descendants once and passes them, with
 * the package result, to one check per property. It then packs the answers into the record, while
 * Empty gives the all-false state.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using System.Collections.Generic;

namespace Dratanor.Oak.UI.Controls
{
    public partial record TextEditorOverrides(bool BaselineAlignmentOverriden, bool BoldOverriden, bool FontFamilyOverriden, bool FontSizeOverriden, bool ForegroundOverriden, bool ItalicOverriden, bool UnderlineOverriden)
    {
        /// <summary>
        /// Every flag is false, and a new instance is created on each access.
        /// </summary>
        public static TextEditorOverrides Empty => new TextEditorOverrides(false, false, false, false, false, false, false);
        public static TextEditorOverrides FromPath(ISyntaxNodePath nodePath, ISyntaxPackageResult package)
        {
            var textFlows = nodePath.GetDescendents<TextFlowSyntaxAnnotation>();
            var baselineOverriden = IsBaselineOverriden(package, textFlows);
            var boldOverriden = IsBoldOverriden(package, textFlows);
            var italicOverriden = IsItalicOverriden(package, textFlows);
            var fontSizeOverriden = IsFontSizeOverriden(package, textFlows);
            var underlineOverriden = IsUnderlineOverriden(package, textFlows);
            var fontFamilyOverriden = IsFontFamilyOverriden(package, textFlows);
            var foregroundOverriden = IsForegroundOverriden(package, textFlows);

            // The arguments follow the record's positional parameter order, not the order the
            // flags were computed in above, so swapping two would silently mislabel a property.
            return new TextEditorOverrides(baselineOverriden, boldOverriden, fontFamilyOverriden, fontSizeOverriden, foregroundOverriden, italicOverriden, underlineOverriden);
        }

        /// <summary>
        /// Ignores both arguments, so FromPath always reports baseline alignment as not overridden.
        /// </summary>
        private static bool IsBaselineOverriden(ISyntaxPackageResult result, IEnumerable<ISyntaxNodePath> nodes) =>
            false;
    }
}
