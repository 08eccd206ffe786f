/*
 * Puts new data into a data service. Resolve picks the concrete service type and checks that the
 * held data has the form that service takes. It then returns what that service's WithData gives
 * back.
 */
using System;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class InjectNewDataIntoDataServiceProcess : IProcess<IDataService, IDataService>
    {
        /// <summary>
        /// Checked against the service's needs only when Resolve runs, not when the process is
        /// built.
        /// </summary>
        private readonly IData _data;

        public InjectNewDataIntoDataServiceProcess(IData data)
        {
            _data = data;
        }

        public IDataService Resolve(IDataService dataService)
        {
            switch(dataService)
            {
                // Excel and random services take CompositeData. Static and embedded services take
                // EmbeddedData.
                case ExcelDataService excelDataService:
                    // A mismatch, such as EmbeddedData paired with an Excel service, throws
                    // InvalidOperationException naming the expected and actual data types.
                    if(!(_data is CompositeData compositeData))
                    {
                        throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                    }
                    return excelDataService.WithData(compositeData);
                case RandomDataService randomDataService:
                    if(!(_data is CompositeData compositeData2))
                    {
                        throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                    }
                    return randomDataService.WithData(compositeData2);
                // Static and embedded services follow the same pattern as the two cases above,
                // with EmbeddedData as the required form.
                case StaticDataService staticDataService:
                    if(!(_data is EmbeddedData embeddedData))
                    {
                        throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. Actual: [{_data.GetType()}]");
                    }
                    return staticDataService.WithData(embeddedData);
                case EmbeddedDataService embeddedDataService:
                    if(!(_data is EmbeddedData embeddedData2))
                    {
                        throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. Actual: [{_data.GetType()}]");
                    }
                    return embeddedDataService.WithData(embeddedData2);
                // Any other service type, and a null service since type patterns never match null,
                // ends with NotSupportedException.
                default:
                    throw new NotSupportedException($"Unexpected data service: [{dataService}]");
            }
        }
    }
}
