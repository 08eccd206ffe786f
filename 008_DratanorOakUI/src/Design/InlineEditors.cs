/*
 * Design-time data for the thickness property editor: a two-item option list, where the base class
 * selects the second option and the subclass selects the first.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using Dratanor.Oak.UI.Converters;
using Dratanor.Oak.UI.ViewModels.PropertyEdits;

namespace Dratanor.Oak.UI.Design
{
  internal class ThicknessPropertyEditDVM
  {
    #region Constructors
    public ThicknessPropertyEditDVM()
    {
      Options = new List<ThicknessPropertyEditVM.ThicknessOption>
      {
        new ThicknessPropertyEditVM.ThicknessOption("No line", 0.0),
        new ThicknessPropertyEditVM.ThicknessOption("1½", 1.5)
      };

      SelectedOption = Options[1];
    }
    #endregion

    #region Properties
    public List<ThicknessPropertyEditVM.ThicknessOption> Options { get; set; }
    public ThicknessPropertyEditVM.ThicknessOption SelectedOption { get; set; }
    #endregion
  }

  internal class ThicknessPropertyEditDVM2 : ThicknessPropertyEditDVM
  {
    #region Constructors
    public ThicknessPropertyEditDVM2()
    {
      // This runs after the base constructor has filled Options, so index 0 is the "No line"
      // option.
      SelectedOption = Options[0];
    }
    #endregion
  }
}
