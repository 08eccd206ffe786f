/*
 * Bundles everything the main pipeline produced for one table object: the object itself, its data
 * service, pipeline data, structure snapshot, key-to-index map, modifiers, syntax package and
 * warnings. It also builds a CellTableResult from the structure and package when it is
 * constructed. The table harvest step reads the root annotation, the index map and the package
 * from this result, and then wraps the result in a TableObjectResult.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Contexts;
using Dratanor.Oak.Core.NotificationSystem;
using System;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Processes
{
    internal sealed class TableObjectMainProcessResult : IModifiablePageObjectResult, IRenderablePageObjectResult
    {
        public TableObjectMainProcessResult(
            TableObject tableObject,
            Data.DataServices.IDataService dataService,
            PipelineData data,
            Tables.Structure.Snapshot structure,
            StructureKeyIndexMap structureIndexMap,
            ModifierCollection modifiers,
            ISyntaxPackageResult package,
            ImmutableList<IPageObjectNotification> warnings)
        {
            // Every argument except the index map and the modifiers is checked for null. Those two
            // are stored as given.
            TableObject = tableObject ?? throw new ArgumentNullException(nameof(tableObject));
            DataService = dataService ?? throw new ArgumentNullException(nameof(dataService));
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Structure = structure ?? throw new ArgumentNullException(nameof(structure));
            StructureIndexMap = structureIndexMap;
            Modifiers = modifiers;
            Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
            Package = package ?? throw new ArgumentNullException(nameof(package));
            // The cell table is built last, so it can rely on structure and package having passed
            // their null checks. It is created once, when the result is constructed, and is not
            // rebuilt on later access.
            CellTableResult = new CellTableResult(structure, package);
        }

        public CellTableResult CellTableResult { get; }
        public PipelineData Data { get; }
        public Data.DataServices.IDataService DataService { get; }
        public ModifierCollection Modifiers { get; }
        public ISyntaxPackageResult Package { get; }
        /// <summary>
        /// PageObject and Position both go through TableObject, so this result reports the same
        /// object and placement as the table it was built for.
        /// </summary>
        public IPageObject PageObject => TableObject;
        public IPositionDefinition Position => TableObject.Position;
        public StructureKeyIndexMap StructureIndexMap { get; }
        public Tables.Structure.Snapshot Structure { get; }
        public TableObject TableObject { get; }
        public ImmutableList<IPageObjectNotification> Warnings { get; }

        /// <summary>
        /// Only the same instance counts as data-equal. Any other result, including another table
        /// result with identical contents, compares unequal.
        /// </summary>
        public bool IsDataEqual(IPageObjectResult other)
        {
            if (ReferenceEquals(this, other))
                return true;

            if (!(other is TableObjectMainProcessResult))
                return false;

            return ReferenceEquals(this, other);
        }
    }
}
