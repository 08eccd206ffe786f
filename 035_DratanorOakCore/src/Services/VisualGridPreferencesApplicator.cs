/*
 * Applies the user's visual grid preferences to a table object's static style and returns the
 * updated table. Only the font size preference is read: when it has a value, it is pushed onto the
 * text of all cells; when it has none, the table's own style is passed back.
 */
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Services;

public sealed class VisualGridPreferencesApplicator : IVisualGridPreferencesApplicator
{
    private readonly IVisualGridPreferenceContainer _visualGridPreferenceContainer;

    public VisualGridPreferencesApplicator(IVisualGridPreferenceContainer visualGridPreferenceContainer)
    {
        // A null container fails here at construction rather than on first use.
        _visualGridPreferenceContainer = visualGridPreferenceContainer ??
                                         throw new ArgumentNullException("visualGridPreferenceContainer");
    }

    public TableObject ApplyCustomPreferences(TableObject tableObject)
    {
        IStaticTableObjectStyle style = tableObject.Style;

        if (_visualGridPreferenceContainer.VisualGridFontSize.HasValue)
        {
            style = style.PushFontSize(new TextInAllCellsCustomizationTarget(),
                new ActualFontSizeValue(_visualGridPreferenceContainer.VisualGridFontSize.Value));
        }

        return tableObject.WithStaticStyle(style);
    }
}
