/*
 * Changes the dimension type of the columns selected in a table page object. The handler looks up
 * the table's last selection result from the selection pipeline and rebuilds the table structure
 * with the selected columns retyped. It stores that structure through SetTableStructureProcess.
 * For tables of kind Normal it then runs a process that ensures a column-type modifier. That
 * process gets its calculated-value criteria lazily from the selected nodes that are not in
 * header, subheader or footer rows.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.Selection;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.Tables;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Names the table page object and the dimension type to give its selected columns. It carries no
/// column list, because the columns come from the current selection.
/// </summary>
public sealed class SetColumnTypeCommand
{
    public SetColumnTypeCommand(PageObjectKey pageObjectKey, DimensionType dimensionType)
    {
        this.PageObjectKey = pageObjectKey;
        this.DimensionType = dimensionType;
    }

    public DimensionType DimensionType { get; }

    public PageObjectKey PageObjectKey { get; }
}

[TrackMetric("c3f41f7b-f932-4a93-a268-1432520beff3")]
[VisualizeProgress]
[AutoRegister(LifestyleType.Scoped, typeof(ICommandHandlerBase<SetColumnTypeCommand, ICommandContext>), false, "CommandHandlers")]
public sealed class SetColumnTypeCommandHandler : ICommandHandler<SetColumnTypeCommand, ICommandContext>
{
    private readonly ISelectionResultInspector _selectionInspector;

    private readonly ISelectionPipeline _selectionPipeline;

    private readonly IUniqueCloner<IModifier> _uniqueCloner;

    /// <summary>
    /// All three NotSelectors must accept a node for AllSelector to accept it. A node in a Header
    /// row fails the first one and is dropped, while a row of any other type passes all three.
    /// </summary>
    private static readonly AllSelector s_calculatedValueRowSelector = new AllSelector(new NotSelector(new RowTypeSelector(DimensionType.Header)), new NotSelector(new RowTypeSelector(DimensionType.Subheader)), new NotSelector(new RowTypeSelector(DimensionType.Footer)));

    public SetColumnTypeCommandHandler(
        IUniqueCloner<IModifier> uniqueCloner,
        ISelectionPipeline selectionPipeline,
        ISelectionResultInspector selectionInspector)
    {
        this._uniqueCloner = uniqueCloner ?? throw new ArgumentNullException(nameof(uniqueCloner));
        this._selectionPipeline = selectionPipeline ?? throw new ArgumentNullException(nameof(selectionPipeline));
        this._selectionInspector = selectionInspector ?? throw new ArgumentNullException(nameof(selectionInspector));
    }

    public void Execute(SetColumnTypeCommand command, ICommandContext ctx)
    {
        PageObjectKey pageObjectKey = command.PageObjectKey;
        DimensionType dimensionType = command.DimensionType;
        // Uses the pipeline's most recent result, so the command acts on the selection as it
        // stands when it runs. A missing or non-table result for this key yields null.
        TableObjectSelectionResult selectionResult = _selectionPipeline.LastResult.FindPageObjectResult<TableObjectSelectionResult>(pageObjectKey);
        if (selectionResult == null)
        {
            throw new InvalidOperationException("Invalid selection for setting column type");
        }
        // Only the selected column keys are retyped. Columns outside the set keep their type in
        // the new structure.
        ImmutableHashSet<StructureDimensionKey> selectedColumnKeysSet = selectionResult.SelectionTable.SelectedColumnKeysSet;
        Structure structure = selectionResult.TableObjectResult.Structure.ChangeColumnsType(selectedColumnKeysSet, dimensionType);
        ctx.Run(new SetTableStructureProcess(pageObjectKey, structure));
        // Tables of any kind other than Normal stop after the structure change and get no
        // modifier.
        if (selectionResult.TableObjectResult.TableObject.Kind != TableObjectKind.Normal)
        {
            return;
        }
        // The Lazy delays GenerateCriterias until its Value is read. The closure captures
        // selectionResult, so the criteria come from the same selection used for the structure
        // change.
        ctx.Run(new EnsureColumnTypeModifierProcess(pageObjectKey, dimensionType, _uniqueCloner, new Lazy<ImmutableArray<ICalculatedValueCriteria>>(() => GenerateCriterias(selectionResult))));
    }

    /// <summary>
    /// Builds criteria only for selected nodes that pass the row filter. Nodes in header, subheader
    /// or footer rows are left out of the calculated-value criteria.
    /// </summary>
    private ImmutableArray<ICalculatedValueCriteria> GenerateCriterias(TableObjectSelectionResult selectionResult)
    {
        ISyntaxPackageResult package = selectionResult.TableObjectResult.Package;
        ISyntaxAmbientContext ambientContext = package.AmbientContext;
        // The resolver draws on the package's properties, ambient context and calculations, so the
        // selector can evaluate row types against the same package the nodes come from.
        SyntaxPropertyResolver propertyResolver = new SyntaxPropertyResolver(package.Properties, package.AmbientContext, package.Calculations);
        IEnumerable<ISyntaxNodePath> selectedNodes = from x in _selectionInspector.GetSelectedNodes(selectionResult)
                                                     where s_calculatedValueRowSelector.Accepts(x, ambientContext, propertyResolver)
                                                     select x;
        return CalculatedValueCriteria.GenerateForNodes(package, selectedNodes);
    }
}
