using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Designs;

/// <summary>
/// Picks the design of a table object: a financial table gets the default financial table design
/// (no other design key is given to a table); other kinds of tables keep the pipeline's defaults.
/// </summary>
public sealed class TableObjectDesignFactory : ITableObjectDesignFactory
{
    /// <inheritdoc/>
    public ITableObjectDesign GetDesign(DesignKey key, TableObjectKind kind)
        => kind == TableObjectKind.FinancialTable
            ? DefaultFinancialTableDesign.Instance
            : NoDesign.Instance;

    private sealed class NoDesign : ITableObjectDesign
    {
        public static readonly NoDesign Instance = new();

        public void ApplyDesign(SyntaxPackageBuilder builder, PipelineData data)
        {
        }
    }
}
