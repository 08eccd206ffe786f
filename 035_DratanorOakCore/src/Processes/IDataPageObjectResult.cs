/*
 * Page object result variant that also carries pipeline data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Processes;

public interface IDataPageObjectResult : IPageObjectResult
{
    PipelineData Data { get; }
}
