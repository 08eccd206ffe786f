/*
 * Resolve matches the service's concrete type and accepts the stored data only if it is the data
 * class that type holds: EmbeddedData for static and embedded services, CompositeData for Excel,
 * JSON, random, push and SQL services. A format mismatch throws InvalidOperationException naming
 * the expected and actual types. A service type not listed throws NotSupportedException.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

/// <summary>
/// Replaces the data of a data service with the given data, which must match the data format of the service.
/// </summary>
public sealed class InjectNewDataIntoDataServiceProcess : IProcess<IDataService, IDataService>
{
    /// <summary>
    /// Kept from construction and reused on every Resolve call, so one instance can inject the same
    /// data into any number of services of a matching format.
    /// </summary>
    private readonly IData _data;

    public InjectNewDataIntoDataServiceProcess(IData data)
    {
        _data = data;
    }

    public IDataService Resolve(IDataService dataService)
    {
        switch (dataService)
        {
            // Example: an instance built with EmbeddedData that resolves an ExcelDataService fails
            // this test and throws, with CompositeData named as expected.
            case ExcelDataService givenExcel:
            {
                if (_data is not CompositeData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                }

                // Only the runtime type is checked here; the shape of the data is left to
                // WithData.
                return givenExcel.WithData(composite);
            }
            case JsonDataService givenJson:
            {
                if (_data is not CompositeData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                }

                return givenJson.WithData(composite);
            }
            case RandomDataService givenRandom:
            {
                if (_data is not CompositeData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                }

                return givenRandom.WithData(composite);
            }
            // Static and embedded services are the only branches that demand EmbeddedData; handing
            // them CompositeData throws.
            case StaticDataService givenStatic:
            {
                if (_data is not EmbeddedData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. Actual: [{_data.GetType()}]");
                }

                return givenStatic.WithData(composite);
            }
            case EmbeddedDataService givenEmbedded:
            {
                if (_data is not EmbeddedData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(EmbeddedData)}]. Actual: [{_data.GetType()}]");
                }

                return givenEmbedded.WithData(composite);
            }
            case PushDataService givenPush:
            {
                if (_data is not CompositeData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                }

                return givenPush.WithData(composite);
            }
            case SqlDataService givenSql:
            {
                if (_data is not CompositeData composite)
                {
                    throw new InvalidOperationException(
                        $"The data was in an unexpected data format. Expected: [{typeof(CompositeData)}]. Actual: [{_data.GetType()}]");
                }

                return givenSql.WithData(composite);
            }
            default:
                // The message interpolates the service itself, not its type, so its text comes
                // from that service's ToString.
                throw new NotSupportedException($"Unexpected data service: [{dataService}]");
        }
    }
}
