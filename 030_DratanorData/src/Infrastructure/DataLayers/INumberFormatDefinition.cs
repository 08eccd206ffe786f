namespace Dratanor.Data.Infrastructure.DataLayers;

/// <summary>
/// A number format of the dense data's table of formats.
/// </summary>
public interface INumberFormatDefinition
{
}
