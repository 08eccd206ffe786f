/*
 * Implements IFontSizeSelectorSource with only an empty parameterless constructor.
 */
using System.Drawing;

namespace Dratanor.Oak.UI.Interfaces
{
  public sealed class NormalFontSizeSelectorSource : IFontSizeSelectorSource
  {
    #region Constructors
    public NormalFontSizeSelectorSource()
    {
    }
    #endregion
  }
}
