using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.MigrationTypes;

/// <summary>
/// A modifier auxiliary that represents a colored rectangle in a plot (for highlighting a specific region of the plot).
/// </summary>
/// <param name="Key">The key for the auxiliary.</param>
/// <param name="Position">The position of the auxiliary shape.</param>
/// <param name="Content">The text to display on top of the rectangle.</param>
[Obsolete("This class is kept to support migrations")]
public record struct LegacyRectangleModifierAuxiliary(ModifierAuxiliaryKey Key, IAuxiliaryShapeInteractionPoint Position,
    Text Content) : IModifierAuxiliary
{
    /// <inheritdoc/>
    public readonly AuxiliaryType AuxiliaryType => AuxiliaryType.Callout;

    /// <inheritdoc/>
    public readonly string Description => "Rectangle Shape";

    /// <inheritdoc/>
    public ISyntaxPackage Apply(ISyntaxPackage package, PlotDefinitionProducer owner, IPlotSyntaxAnnotation plotAnnotation,
        ISyntaxNodeSelector plotNodeSelector, StaticPlotStyle plotStyle)
    {
        // The package passes through unchanged, so a loaded rectangle never alters the plot
        // syntax.
        return package;
    }

    /// <inheritdoc/>
    public readonly bool IsDataEqual(IModifierAuxiliary? other) => Equals(other);

    /// <inheritdoc/>
    public IModifierAuxiliary WithKey(ModifierAuxiliaryKey key) => this with { Key = key };

    /// <summary>
    /// Custom serializer for <see cref="LegacyRectangleModifierAuxiliary"/>.
    /// </summary>
    public class Serializer : CompositeSerializer<LegacyRectangleModifierAuxiliary>
    {
        /// <inheritdoc/>
        protected override void Configure()
        {
            SkipConstructor = true;
            // Member indices identify fields in saved documents, so each must stay fixed. Changing
            // one would misread files written with the current layout.
            const uint KeyIndex = 0;
            RegisterMember<ModifierAuxiliaryKey>(KeyIndex, nameof(Key));

            const uint PositionIndex = 1;
            RegisterMember<IAuxiliaryShapeInteractionPoint>(PositionIndex, nameof(Position));

            // A new member needs an index not used before, here 3 or higher.
            const uint ContentIndex = 2;
            RegisterMember<Text>(ContentIndex, nameof(Content));
        }
    }
}
