/*
 * Reads the font weight, style or size that the Active chapter of an agenda object shows now, for
 * the bold, italic and font size command handlers. Resolve finds the object's agenda result,
 * selects the paths of the active chapter's text in its package, and resolves the property at the
 * first of them. The syntax default comes back when either is missing.
 */
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.Commands.Agenda;

/// <summary>
/// Reads a font value the text of the Active chapter shows now, through the same text scope the
/// re-apply step writes (as the font colour command reads its colour); without an agenda result or
/// such text, the syntax default.
/// </summary>
internal static class AgendaActiveFontValue
{
    /// <summary>
    /// TProperty picks which syntax property is read, and TValue is the type of its value.
    /// </summary>
    public static TValue Resolve<TValue, TProperty>(IResultInspector resultInspector, PageObjectKey pageObjectKey)
        where TProperty : ISyntaxProperty<TValue>
    {
        // This is computed before the lookup, so the early exit and an empty selection return the
        // same default.
        var fallback = new DefaultSyntaxPropertyFallbackResolver().GetValue<TValue>(typeof(TProperty));
        var result = resultInspector.FindPageObjectResult<AgendaPageObjectResult>(pageObjectKey);
        if (result is null)
        {
            return fallback;
        }

        var activeTarget = TextWithinCustomizationTarget.Create(
            AllCompositionCustomizationTarget.Create(
            [
                NonGraphicsCustomizationTarget.Create(),
                AgendaChapterCustomizationTarget.Active
            ]));
        // Only the first matching path is read, so later text runs with a different value do not
        // change the result.
        return result.Package.FindBySelector(activeTarget.GetSelector())
            .Select(path => result.Package.ResolveValue<TValue, TProperty>(path))
            .DefaultIfEmpty(fallback)
            .First();
    }
}

public sealed partial class SetAgendaObjectStaticBoldCommandHandler
{
    private FontWeight GetActiveBoldState(PageObjectKey pageObjectKey) =>
        AgendaActiveFontValue.Resolve<FontWeight, FontWeightProperty>(_resultInspector, pageObjectKey);
}

public sealed partial class SetAgendaObjectStaticItalicCommandHandler
{
    private FontStyle GetActiveFontStyle(PageObjectKey pageObjectKey) =>
        AgendaActiveFontValue.Resolve<FontStyle, FontStyleProperty>(resultInspector, pageObjectKey);
}

public partial class SetAgendaObjectStaticFontSizeCommandHandler
{
    private double GetActiveFontSize(PageObjectKey pageObjectKey) =>
        AgendaActiveFontValue.Resolve<double, FontSizeProperty>(resultInspector, pageObjectKey);
}
