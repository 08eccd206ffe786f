/*
 * Design-time data for the dash-style editor: two options, both labelled "test", one holding
 * Line.Solid and one holding a Line built from 1 and 3, with the first selected.
 */
namespace Dratanor.Oak.UI.Design
{
  internal class LineDashStylePropertyEditDVM
  {
    public LineDashStylePropertyEditDVM()
    {
      Options = new System.Collections.Generic.List<Dratanor.Oak.UI.ViewModels.PropertyEdits.LineDashStylePropertyEditVM.DashStyleOption>
      {
        new( "test", Elements.Primitives.Line.Solid ),
        new( "test", new Elements.Primitives.Line( 1, 3 ) )
      };
      // Preselecting keeps SelectedOption from being null when the designer binds to it.
      SelectedOption = Options[0];
    }

    public System.Collections.Generic.List<Dratanor.Oak.UI.ViewModels.PropertyEdits.LineDashStylePropertyEditVM.DashStyleOption> Options { get; set; }

    public Dratanor.Oak.UI.ViewModels.PropertyEdits.LineDashStylePropertyEditVM.DashStyleOption SelectedOption { get; set; }
  }
}
