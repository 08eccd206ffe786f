namespace Dratanor.Data.DataServices;

/// <summary>
/// The settings a data service's editor keeps beside the data (column widths, row heights ...).
/// </summary>
public interface IDataServiceEditorData
{
}
