/*
 * Checks that picking a placement in the editor's gallery does three things: it sends that
 * placement through SetValueCommand, it sets the editor's Value, and it runs ClosePopupCommand
 * exactly once.
 */
using Dratanor.Library.Commands;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;
using Xunit;

namespace Dratanor.Tests.UI;

public class AdornerPlacementEditTests
{
    [Fact]
    public void APlacementPickedInTheGalleryIsSentAndClosesThePopup()
    {
        var sent = new List<LayoutPlacementSettings>();
        var closed = 0;
        var editor = new AdornerPlacementPropertyEditVM(LayoutPlacementSettings.BottomCenter)
        {
            SetValueCommand = new RelayCommand<LayoutPlacementSettings>(sent.Add),
            ClosePopupCommand = new RelayCommand(() => closed++)
        };

        editor.Gallery.SelectTemplate.Execute(editor.Gallery.TopLeft);

        // Placements are compared with IsDataEqual, meaning by their data rather than by
        // reference.
        Assert.Equal(new[] { LayoutPlacementSettings.TopLeft }, sent, (a, b) => a.IsDataEqual(b));
        Assert.True(editor.Value.IsDataEqual(LayoutPlacementSettings.TopLeft));
        Assert.Equal(1, closed);
    }
}
