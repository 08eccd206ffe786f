/*
 * Same design data as its base, with the second option preselected.
 */
namespace Dratanor.Oak.UI.Design
{
  internal class LineDashStylePropertyEditDVM2 : LineDashStylePropertyEditDVM
  {
    public LineDashStylePropertyEditDVM2()
    {
      // The base constructor has already filled Options, so index 1 exists.
      SelectedOption = Options[1];
    }
  }
}
