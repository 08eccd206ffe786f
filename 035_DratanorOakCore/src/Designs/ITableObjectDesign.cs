/*
 * Applies a design to a syntax package builder using pipeline data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Designs;

public interface ITableObjectDesign
{
    void ApplyDesign(SyntaxPackageBuilder builder, PipelineData data);
}
