/*
 * Provides table object processing: it builds a syntax package for a table and extracts the
 * concrete structure from a TableObject. CreateSyntaxPackage does no work of its own and passes
 * every argument, in the same order, to TableObjectSyntaxPackageCreateProcess.CreateSyntaxPackage.
 * ExtractStructure checks its argument and the runtime type of its structure before returning it.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Services;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.Designs;
using Dratanor.Oak.Core.Migration;
using Snapshot = Dratanor.Oak.Core.Tables.Structure.Snapshot;

namespace Dratanor.Oak.Core.Processes;

public static class TableObjectProcessor
{
    public static ISyntaxPackage CreateSyntaxPackage(
        Snapshot structure,
        PipelineData data,
        ISyntaxNodeProducer contextOwner,
        IFlagRepository flagRepository,
        ModifierCollection modifiers,
        TagCollection tagCollection,
        ResourceCollection resources,
        IDesignFactory designFactory,
        ImmutableArray<IPlotDefinition> plotDefinitions,
        IStaticTableObjectStyle style,
        ISyntaxExternalReferenceResolver<FontFamilyKey, ImmutableFontFamily> fontResolver,
        ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme> colorSchemeResolver,
        ISyntaxExternalReferenceResolver<IExternalColorPointer, global::Grunt.Chromatics.Color> colorResolver,
        ObjectVersion version,
        TableObjectKind kind,
        DesignKey design,
        bool wrapTextInLabel,
        INumberRunCache numberRunCache)
    {
        // Arguments are matched by position, so the parameter list here has to stay in step with
        // the called method whenever a parameter is added, removed or reordered.
        return TableObjectSyntaxPackageCreateProcess.CreateSyntaxPackage(
            structure,
            data,
            contextOwner,
            flagRepository,
            modifiers,
            tagCollection,
            resources,
            designFactory,
            plotDefinitions,
            style,
            fontResolver,
            colorSchemeResolver,
            colorResolver,
            version,
            kind,
            design,
            wrapTextInLabel,
            numberRunCache);
    }

    /// <summary>
    /// Callers receive the structure typed as Structure, and any other implementation is rejected
    /// rather than converted.
    /// </summary>
    internal static Structure ExtractStructure(TableObject tableObject)
    {
        if (tableObject == null)
        {
            throw new ArgumentNullException(nameof(tableObject));
        }

        // The cast to object lets the type pattern test the runtime type whatever the property's
        // declared type. A match binds the structure variable, and a mismatch throws with both the
        // expected and the actual type names in the message.
        if ((object)tableObject.Structure is not Structure structure)
        {
            throw new InvalidOperationException($"Unsupported table object structure. Expected {typeof(Structure)}. Actual: {tableObject.Structure.GetType()}");
        }

        return structure;
    }
}
