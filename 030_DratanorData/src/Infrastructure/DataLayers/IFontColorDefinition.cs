namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// A font colour of the dense data's table of text styles.
/// </summary>
public interface IFontColorDefinition
{
}
