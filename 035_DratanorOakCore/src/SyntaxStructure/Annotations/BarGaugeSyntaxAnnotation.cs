/*
 * Carries the inputs for one bar gauge annotation: the producing node, the calculation of its
 * value, the pointer to its data, a z-order, the label placement and a corner radius. Domain is
 * always Graphics and IsFilled is always true.
 */
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
    public sealed class BarGaugeSyntaxAnnotation : IFractionGraphicsSyntaxAnnotation
    {
        /// <summary>
        /// The four reference arguments are required and throw ArgumentNullException when null.
        /// zOrder and cornerRadius are stored unchecked.
        /// </summary>
        public BarGaugeSyntaxAnnotation(
            ISyntaxNodeProducer producer,
            ISyntaxLocalCalculation<double> calculation,
            IDataPointer dataPointer,
            int zOrder,
            IBarGaugeLabelPlacement barGaugeLabelPlacement,
            double cornerRadius)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
            DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
            ZOrder = zOrder;
            BarGaugeLabelPlacement = barGaugeLabelPlacement ??
                                     throw new ArgumentNullException(nameof(barGaugeLabelPlacement));
            CornerRadius = cornerRadius;
        }

        /// <summary>
        /// Computes the annotation's value as a double.
        /// </summary>
        public ISyntaxLocalCalculation<double> Calculation
        {
            get;
        }

        /// <summary>
        ///     Gets the data pointer that identifies the data of this annotation.
        /// </summary>
        public IDataPointer DataPointer
        {
            get;
        }

        public FilterDomain Domain => FilterDomain.Graphics;

        public IBarGaugeLabelPlacement BarGaugeLabelPlacement
        {
            get;
        }

        public double CornerRadius
        {
            get;
        }

        public ISyntaxNodeProducer Producer
        {
            get;
        }

        /// <summary>
        ///     Gets the z-order of the annotation.
        /// </summary>
        public int ZOrder
        {
            get;
        }

        /// <summary>
        /// Initialized to true and never changed, since there is no setter and no constructor
        /// argument for it.
        /// </summary>
        public bool IsFilled { get; } = true;
    }
}
