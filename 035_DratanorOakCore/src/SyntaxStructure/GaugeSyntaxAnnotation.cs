/*
 * Annotation for a gauge syntax node. It holds the calculation that gives the gauge's value, a
 * data pointer that may be null, a z-order and the node producer, and its filter domain is always
 * Graphics.
 */
using Dratanor.Elements;
using Dratanor.Elements.Primitives;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public class GaugeSyntaxAnnotation : IGraphicsSyntaxAnnotation
{
    public GaugeSyntaxAnnotation(ISyntaxNodeProducer producer, ISyntaxLocalCalculation<double> calculation, IDataPointer dataPointer, int zOrder)
    {
        // Producer and calculation must be non-null, while the data pointer is stored unchecked.
        Producer = producer ?? throw new ArgumentNullException(nameof(producer));
        Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
        DataPointer = dataPointer;
        ZOrder = zOrder;
    }

    /// <summary>
    /// GaugeStyle.Resolve evaluates this at the node's path to obtain the gauge's fraction.
    /// </summary>
    public ISyntaxLocalCalculation<double> Calculation { get; }

    public IDataPointer DataPointer { get; }

    public FilterDomain Domain => FilterDomain.Graphics;

    public bool IsFilled { get; }
    public ISyntaxNodeProducer Producer { get; }

    public int ZOrder { get; }
}
