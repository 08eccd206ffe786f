using Dratanor.Oak.Core.IO;
namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Inserts a saved template; PlaceOnSeperatePage picks a new page over the active one. The template
/// inserter sets it by disabling placement (several templates inserted at once).
/// </summary>
public sealed class InsertPageObjectTemplateCommand(
  PageObjectResourceData pageObjectResourceData,
  bool disablePlacement,
  bool breakTemplateConnection)
{
  public PageObjectResourceData PageObjectResourceData { get; } = pageObjectResourceData;
  public bool PlaceOnSeperatePage { get; } = disablePlacement;
  public bool BreakTemplateConnection { get; } = breakTemplateConnection;
}
