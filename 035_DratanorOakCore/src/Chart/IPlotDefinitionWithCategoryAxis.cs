/*
 * Plot definitions that also carry category axis settings and point distribution choices.
 */
using System.Collections.Immutable;
using Dratanor.Commons;
using Dratanor.Data.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Chart;

public interface IPlotDefinitionWithCategoryAxis : IPlotDefinition
{
    PointDistribution AvailablePointDistributions { get; }
    ICategoryAxisSettings CategoryAxis { get; }
    PointDistribution DefaultPointDistribution { get; }
    /// <summary>
    /// Returns this narrower interface, unlike the IPlotDefinition With methods, so the category
    /// axis stays reachable after a replacement.
    /// </summary>
    IPlotDefinitionWithCategoryAxis WithCategoryAxis(ICategoryAxisSettings categoryAxis);
}
