/*
 * Design-time holder of a real number-format context, set to the normal state with the default
 * composite format.
 */
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;

namespace Dratanor.Oak.UI.Design
{
  public sealed class ToolboxNumberFormatEditDVM
  {
    public ToolboxNumberFormatEditDVM()
    {
      Context = new ToolboxNumberFormatContext();
      Context.MarkAsNormal( CompositeNumberFormat.Default );
    }

    public IToolboxNumberFormatContext Context { get; }
  }
}
