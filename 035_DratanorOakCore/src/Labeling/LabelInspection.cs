/*
 * Builds the LabelInfo for editing one label. The public overloads find the syntax package for a
 * page object, resolve a selector to one node path where one is given, and hand off to the private
 * FindInfo. That method reads the label's rendered bounds, text content and style, editor
 * overrides and localization info, and drops the width constraint for text that must not wrap. A
 * failed lookup at any step returns null.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Results;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Modules;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.Controls;

namespace Dratanor.Oak.Core.Labeling;

/// <summary>Default implementation of <see cref="ILabelInspection"/>.</summary>
public class LabelInspection(IResultInspection resultInspection) : ILabelInspection
{
    private LabelInfo? FindInfo(ProjectResult projectResult, ISyntaxPackageResult packageResult, PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Boolean withTextAlignment)
    {
        // Without a render result for the page object there are no bounds to read, so the lookup
        // ends here.
        if (resultInspection.FindRenderResult(projectResult, pageObjectKey) is not RenderResult renderResult) return null;

        if (NodePathStyleModule.FindBoundsFromLabelRenderByNodePath(nodePath, renderResult) is not { } initialBoundary) return null;

        var (textContent, textStyle) = NodePathStyleModule.ExtractTextContent(packageResult, nodePath, withTextAlignment);
        var overrides = TextEditorOverrides.FromPath(nodePath, packageResult);

        LabelBoundary boundary;
        // The constraint is cleared only when one exists and the text must not wrap, so width no
        // longer limits such text.
        if (initialBoundary.WidthConstraint is not null && ShouldPreventWrapping(textContent, nodePath, packageResult))
            boundary = initialBoundary with { WidthConstraint = null };
        else
            boundary = initialBoundary;

        var locInfo = packageResult.Properties.ResolveValue<LocalizationInfo, LocalizationInfoProperty>(nodePath, packageResult.AmbientContext, packageResult.Calculations);
        return new LabelInfo(textContent, textStyle, boundary, overrides, locInfo);
    }

    /// <summary>
    /// True when TextWrapping resolves to NoWrap, or when the content is a single inline that is a
    /// NumberRun or DateTimeRun; a lone date run, for example, keeps its full width.
    /// </summary>
    private static Boolean ShouldPreventWrapping(Text content, ISyntaxNodePath nodePath, ISyntaxPackageResult packageResult)
    {
        if (packageResult.ResolveValue<TextWrapping, TextWrappingProperty>(nodePath) is TextWrapping.NoWrap) return true;
        return content.IsSingleInline(out var singleInline) && singleInline is NumberRun or DateTimeRun;
    }

    public LabelInfo? FindInfo(ProjectResult projectResult, PageObjectKey pageObjectKey, ISyntaxNodePath nodePath, Boolean withTextAlignment)
    {
        if (resultInspection.FindPackage(projectResult, pageObjectKey) is not { } packageResult) return null;

        return FindInfo(projectResult, packageResult, pageObjectKey, nodePath, withTextAlignment);
    }

    public LabelInfo? FindInfo(ProjectResult projectResult, PageObjectKey pageObjectKey, ISyntaxNodeSelector selector, Boolean withTextAlignment)
    {
        if (resultInspection.FindPackage(projectResult, pageObjectKey) is not { } packageResult) return null;
        // When ExclusiveOrDefault yields no path, the selector lookup stops with null.
        if (packageResult.FindBySelector(selector).ExclusiveOrDefault() is not { } path) return null;

        return FindInfo(projectResult, packageResult, pageObjectKey, path, withTextAlignment);
    }
}
