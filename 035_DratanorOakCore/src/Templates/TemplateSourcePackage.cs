/*
 * Holds a list of template owners with a version number, plus a composite serializer that stores
 * both under fixed member indices and supplies a default version when older data lacks one.
 */
namespace Dratanor.Oak.Core.Templates;

using Dratanor.Foundation;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

/// <summary>Aggregates <see cref="ITemplateOwner"/> trees.</summary>
public sealed record TemplateSourcePackage(FunctionalList<ITemplateOwner> Owners, Int32 Version)
{
    /// <summary>
    /// Callers passing only owners get version 1.
    /// </summary>
    public TemplateSourcePackage(FunctionalList<ITemplateOwner> owners) : this(owners, 1)
    {
    }

    public sealed class Serializer : CompositeSerializer<TemplateSourcePackage>
    {
        protected override void Configure()
        {
            SkipConstructor = true;
            RegisterMember<FunctionalList<ITemplateOwner>>(0, nameof(Owners));
            RegisterMember<Int32>(1, nameof(Version));
        }

        protected override void Migrate(IMigrationMessage message)
        {
            // Data without member 1 reads Version as 0, the Int32 default, not the 1 the
            // one-argument constructor supplies.
            message.SetMigrationDefaultValue(1, default(Int32));
        }
    }
}
