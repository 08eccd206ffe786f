/*
 * Creates Excel data services asynchronously from an embed state, a number format reading mode and
 * a reading instruction.
 */
using System.Threading.Tasks;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataConnections;

public interface IExcelDataServiceFactory
{
    Task<IDataService> CreateAsync(
        DataServiceEmbedState dataServiceEmbedState,
        Dratanor.Data.Reading.Excel.NumberFormatReading numberFormatReading,
        Dratanor.Data.Reading.Excel.ReadingInstruction readingInstruction);

    /// <summary>
    /// Same inputs as CreateAsync but returns the richer IDataServiceWithStructure.
    /// </summary>
    Task<IDataServiceWithStructure> CreateWithStructureAsync(
        DataServiceEmbedState dataServiceEmbedState,
        Dratanor.Data.Reading.Excel.NumberFormatReading numberFormatReading,
        Dratanor.Data.Reading.Excel.ReadingInstruction readingInstruction);
}
