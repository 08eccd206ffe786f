/*
 * Keeps the key and index range of a stacked CAGR auxiliary so that older saved data can still be
 * read, but it leaves plots unchanged. The serializer is set to skip the constructor and fills
 * Key, FromIndex and ToIndex from slots 0 to 2. The range check in the constructor therefore
 * applies to instances created in code, such as those made by WithKey.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// This class is kept to support migrations
/// </summary>
[Obsolete("This class is kept to support migrations")]
public sealed class LegacyCagrModifierAuxiliary : IModifierAuxiliary
{
    public LegacyCagrModifierAuxiliary(ModifierAuxiliaryKey key, int fromIndex, int toIndex)
    {
        // The range must not be empty: equal indices such as 3 and 3 are rejected, and so is a
        // reversed range such as 5 to 2.
        if (fromIndex >= toIndex) throw new ArgumentException("fromIndex must be lower than toIndex");

        this.Key = key;

        this.FromIndex = fromIndex;
        this.ToIndex = toIndex;
    }

    public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedCagr;
    public string Description => "CAGR";
    public int FromIndex { get; }
    public ModifierAuxiliaryKey Key { get; }
    public int ToIndex { get; }

    public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation, ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
    {
        // The incoming package is returned as it is, so applying this auxiliary never changes the
        // plot syntax.
        return package;
    }

    public bool IsDataEqual(IModifierAuxiliary? other)
    {
        // The key and both indices decide equality; null or any other auxiliary type gives false.
        if (ReferenceEquals(this, other)) return true;
        if (other is not LegacyCagrModifierAuxiliary casted) return false;

        return Key == casted.Key
            && FromIndex == casted.FromIndex
            && ToIndex == casted.ToIndex;
    }

    /// <summary>
    /// The copy goes through the constructor, so the from/to range check runs again.
    /// </summary>
    public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key) => new LegacyCagrModifierAuxiliary(key, this.FromIndex, this.ToIndex);

    public sealed class Serializer
            : CompositeSerializer<LegacyCagrModifierAuxiliary>
    {
        protected override void Configure()
        {
            this.SkipConstructor = true;

            this.RegisterMember<ModifierAuxiliaryKey>(0, "Key");
            this.RegisterMember<int>(1, "FromIndex");
            this.RegisterMember<int>(2, "ToIndex");
        }
    }
}
