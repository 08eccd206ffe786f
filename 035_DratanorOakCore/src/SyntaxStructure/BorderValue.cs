using Dratanor.Oak.Core.Tables;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

/// <summary>
/// Represents an aggregate of a <see cref="BorderSwitch"/> and a <see cref="BorderStyle"/>,
/// which are the core building blocks of a <see cref="StaticBorderModification"/>.
/// </summary>
/// <param name="Switch">The on/off toggle data for a static border.</param>
/// <param name="Style">The visual styling data for the static border.</param>
public record BorderValue(BorderSwitch Switch, BorderStyle Style)
{
    /// <summary>
    /// Constructs an immutable <see cref="BorderValue"/> primitive serializer instance.
    /// </summary>
    public sealed class Serializer : CompositeSerializer<BorderValue>
    {
        /// <inheritdoc cref="CompositeSerializer{TBinding}.Configure"/>
        protected override void Configure()
        {
            // The members are assigned from the registered slots below, not passed through the
            // positional record constructor.
            SkipConstructor = true;

            // The numbers are the member keys in the serialized form. Keep them stable, and give
            // any new member the next unused key.
            RegisterMember<BorderSwitch>(0, nameof(BorderValue.Switch));
            RegisterMember<BorderStyle>(1, nameof(BorderValue.Style));
        }
    }
}
