/*
 * Converts V1 text content into the current Text and inline types.
 */
using Dratanor.Data.Infrastructure;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Data.Migrators;

public static class TextContentV1Migrator
{
    /// <summary>
    /// Keeps only the elements that are inlines and drops the rest without raising an error.
    /// </summary>
    public static ImmutableArray<IInline> MigrateInlines(ImmutableArray<MigrationTypes.ITextContentV1> input)
        => input.OfType<IInline>().ToImmutableArray();

    public static Text Migrate(MigrationTypes.ITextContentV1 input)
        => MigrateAllowNull(input) ?? Text.Empty;

    public static Text? MigrateAllowNull(MigrationTypes.ITextContentV1? input)
    {
        // Cases are tried in order, so Text and Paragraph are matched before the IInline case.
        // Null yields null, which Migrate replaces with Text.Empty.
        var foundCase = input switch
        {
            Text t => t,
            Paragraph c => Text.FromBlock(c),
            IInline inline => Text.FromInline(inline),
            MigrationTypes.EmptyRun => Text.Empty,
            null => null,
            _ => throw new InvalidOperationException($"Unknown input type: [{input.GetType()}]")
        };
        return foundCase;
    }
}
