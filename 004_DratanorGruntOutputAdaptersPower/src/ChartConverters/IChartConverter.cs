/*
 * Converts a PowerPoint chart into a document-model chart object paired with a data service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters
{
    public interface IChartConverter
    {
        (ChartObject ChartObject, IDataService DataService) Convert(IChart chart);
    }
}
