/*
 * Adds plot-cross annotation nodes under a syntax tree's root, choosing the path by the root's
 * annotation. A table-object root gets one child per distinct row or column found in the cell
 * annotations directly beneath it. Any other root gets a single child with no key and index zero.
 * Each added annotation carries the record's producer, definition key, kind, direction, value axis
 * and configuration unchanged.
 */
using System.Linq;
using Dratanor.Elements.Extensions;
using Dratanor.Foundation;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record CrossNodeTransformer(
    ISyntaxNodeProducer Producer,
    PlotDefinitionKey PlotDefinitionKey,
    PlotKind PlotKind,
    ChartDirection ChartDirection,
    ValueAxisKey? ValueAxisKey,
    PlotConfiguration PlotConfiguration) : ISyntaxTreeTransformer
{
    SyntaxNode TransformForTableObject(SyntaxNode rootNode)
    {
        // Horizontal charts group by row and others by column. Distinct works on whole (key,
        // index) pairs, so cells at (r1,0), (r1,0) and (r2,1) give two children. Aggregate adds
        // each child to the node returned by the previous AddChild.
        return new SyntaxNodePath(rootNode).GetDirectDescendents<CellSyntaxAnnotation>().Select(x => x.Annotation)
            .Select(x => ChartDirection is ChartDirection.Horizontal ? (x.StructureKey.RowKey, x.RowIndex) : (x.StructureKey.ColumnKey, x.ColumnIndex))
            .Distinct()
            .Aggregate(rootNode, (a, x) => a.AddChild(new SyntaxNode(new PlotCrossAnnotation(Producer,
                PlotDefinitionKey, 
                PlotKind, 
                ChartDirection,
                x.Item1, 
                ValueAxisKey, 
                x.Item2, 
                PlotConfiguration))));
    }

    SyntaxNode TransformForSingleVectorObject(SyntaxNode rootNode)
    {
        var dependency = new PlotCrossAnnotation(Producer,
            PlotDefinitionKey,
            PlotKind,
            ChartDirection,
            null,
            ValueAxisKey,
            0,
            PlotConfiguration);
            
        return rootNode.AddChild(new SyntaxNode(dependency));
    }
    
    public SyntaxNode Transform(SyntaxNode rootNode, ISyntaxNodeSelector selector, ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver)
    {
        // A null annotation also falls to the discard branch.
        return rootNode.Annotation switch
        {
            TableObjectSyntaxAnnotation => TransformForTableObject(rootNode),
            _ => TransformForSingleVectorObject(rootNode)
        };
    }
}
