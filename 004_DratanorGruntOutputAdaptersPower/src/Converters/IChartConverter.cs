/*
 * Converts a document-model chart within a session into a ChartObject, paired with the data
 * service that goes with it.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Converters
{
   public interface IChartConverter
   {
      (ChartObject Chart, IDataService DataService) Convert(IChart chart, ISession session);
   }
}
