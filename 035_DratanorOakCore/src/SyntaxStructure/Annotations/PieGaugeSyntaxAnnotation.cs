using Dratanor.Oak.Core.Filtering;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
    /// <summary>
    /// Filled pie gauge annotation in the graphics filter domain. Unlike the bar gauge, it has no
    /// label placement or corner radius.
    /// </summary>
    public sealed class PieGaugeSyntaxAnnotation : IFractionGraphicsSyntaxAnnotation
    {
        /// <summary>
        /// Throws ArgumentNullException for a null producer, calculation or data pointer. The
        /// z-order is stored as given.
        /// </summary>
        public PieGaugeSyntaxAnnotation(
            ISyntaxNodeProducer producer,
            ISyntaxLocalCalculation<double> calculation,
            IDataPointer dataPointer,
            int zOrder)
        {
            Producer = producer ?? throw new ArgumentNullException(nameof(producer));
            Calculation = calculation ?? throw new ArgumentNullException(nameof(calculation));
            DataPointer = dataPointer ?? throw new ArgumentNullException(nameof(dataPointer));
            ZOrder = zOrder;
        }

        /// <summary>
        ///     Gets the calculation of the value of this annotation.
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
        /// Always true, with no way to change it.
        /// </summary>
        public bool IsFilled { get; } = true;
    }
}
