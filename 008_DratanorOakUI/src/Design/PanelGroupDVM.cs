/*
 * Design-time panel group holding two panels, "Rules" and "Filters", each showing a DebugVM, with
 * the first one selected.
 */
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.ViewModels;

namespace Dratanor.Oak.UI.Design
{
  public class PanelGroupDVM : PanelGroupVM
  {
    public PanelGroupDVM()
    {
      CreatePanel( this, "Rules" );
      CreatePanel( this, "Filters" );

      SelectedPanel = Panels[0];
    }

    /// <summary>
    /// Appends the new panel to the group's Panels, so the order of calls fixes panel order and
    /// indices.
    /// </summary>
    internal static void CreatePanel( PanelGroupVM group, string header )
    {
      PanelVM panel = new PanelVM();
      panel.Header = header;
      panel.Content = new DebugVM();

      group.Panels.Add( panel );
    }
  }
}
