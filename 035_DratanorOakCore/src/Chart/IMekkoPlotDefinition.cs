using Dratanor.Commons;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Results;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// A Mekko plot holds categories of different sizes.
/// Each category can in turn be split in to series of values.
/// </summary>
[AffectsFingerprint]
public interface IMekkoPlotDefinition : IPlotDefinition, IStaticStylePlotDefinition, IResourceDependant
{
    /// <summary>
    /// Identifies which dimension is used to create the category sizes.
    /// </summary>
    DataDimensionKey? CategorySizeDimension { get; }

    /// <summary>
    /// Creates the data pointer constraint used to identify the mekko category sizes in the data.
    /// </summary>
    DataPointerConstraint GetCategorySizeConstraint();

    /// <summary>
    /// Returns a new definition with the given dimension and leaves this one unchanged; null clears
    /// the dimension used for category sizes.
    /// </summary>
    IMekkoPlotDefinition WithCategorySizeDimension(DataDimensionKey? key);
}
