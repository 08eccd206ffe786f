/*
 * Runs a data-level process on the data held by a data service and puts the result back. Resolve
 * applies DataProcess to the service's current Data. The private overload then matches the
 * concrete service type, checks that the new data has the form that service stores, and returns
 * the service built by its WithData. Excel, random, push and SQL services take CompositeData,
 * while static and embedded services take EmbeddedData.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes.DataProcesses;

public sealed class UpdateDataServiceDataProcess : IProcess<IDataService, IDataService>
{
    public UpdateDataServiceDataProcess(IProcess<IData, IData> dataProcess)
    {
        DataProcess = dataProcess;
    }

    public IProcess<IData, IData> DataProcess { get; }

    /// <summary>
    /// Each case checks the produced data against the type its service stores. A mismatch, such as
    /// EmbeddedData produced for an SQL service, throws InvalidOperationException naming the
    /// expected and actual types.
    /// </summary>
    private IDataService Resolve(IDataService dataService, IData data)
    {
        switch (dataService)
        {
            case ExcelDataService excelDataService:
                if (data is not CompositeData compositeData)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{data.GetType()}]");
                }

                return excelDataService.WithData(compositeData);
            case RandomDataService randomDataService:
                if (data is not CompositeData compositeDataR)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{data.GetType()}]");
                }
                
                return randomDataService.WithData(compositeDataR);
            case StaticDataService staticDataService:
                if (data is not EmbeddedData embeddedData)
                {
                    throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. Actual: [{data.GetType()}]");
                }

                return staticDataService.WithData(embeddedData);
            case EmbeddedDataService embeddedDataService:
                if (data is not EmbeddedData embeddedData2)
                {
                    throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. Actual: [{data.GetType()}]");
                }

                return embeddedDataService.WithData(embeddedData2);
            case PushDataService pushDataService:
                if (data is not CompositeData compositeData2)
                {
                    throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{data.GetType()}]");
                }

                return pushDataService.WithData(compositeData2);
            case SqlDataService sqlDataService:
                if (data is not CompositeData compositeData3)
                {
                    throw new InvalidOperationException($"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{data.GetType()}]");
                }

                return sqlDataService.WithData(compositeData3);
            // Service types without a case here throw NotSupportedException, so each new service
            // type needs its own case.
            default:
                throw new NotSupportedException($"Unexpected data service: [{dataService}]");
        }
    }

    public IDataService Resolve(IDataService input)
    {
        // The data process sees only the data. The service itself is rebuilt from the result in
        // the next step.
        var data = DataProcess.Resolve(input.Data);

        return Resolve(input, data);
    }
}
