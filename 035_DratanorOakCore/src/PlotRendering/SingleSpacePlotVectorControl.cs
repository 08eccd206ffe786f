/*
 * Wraps a single-space vector together with the component that arranges it. Create picks that
 * component from the vector's plot kind. Arrange runs the component and then a label-nudging pass
 * over the package it returns. Measure reserves no spacing.
 */
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering.Components;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using System;

namespace Dratanor.Oak.Core.PlotRendering
{
	/// <summary>
    /// Represents a plot that contains a single stack of series.
    /// </summary>
	public sealed class SingleSpacePlotVectorControl : IArrangablePlotVectorControl<SingleSpaceVector>
	{
		private readonly IPlotVectorComponent _component;
		private readonly SingleSpaceVector _plotVector;

		/// <summary>
		/// Create a new plot vector.
		/// </summary>
		public static SingleSpacePlotVectorControl Create(SingleSpaceVector singleSpaceVector)
		{
			return new SingleSpacePlotVectorControl(singleSpaceVector, GetPlotComponent(singleSpaceVector.PlotKind));
		}

		/// <summary>
		/// Create a new plot vector.
		/// </summary>
		public SingleSpacePlotVectorControl(SingleSpaceVector plotVector, IPlotVectorComponent component)
		{
			_plotVector = plotVector ?? throw new ArgumentNullException(nameof(plotVector));
			_component = component ?? throw new ArgumentNullException(nameof(component));
		}

        /// <inheritdoc />
        public IPlotVector PlotVector => _plotVector;

		static IPlotVectorComponent GetPlotComponent(PlotKind plotKind)
		{
			// Only PlotKind.Pie maps to a component, so Create throws NotSupportedException for
			// every other kind before any control is built.
			return plotKind switch
			{
			    PlotKind.Pie => new PiePlotComponent(),
				_ => throw new NotSupportedException($"Unrecognized plot kind: [{plotKind}]")
			};
		}

		/// <inheritdoc />
		public PlotVectorArrangePackage Arrange(PlotArrangePackage plotPackage, PlotVectorArrangePackage vectorPackage)
		{
			vectorPackage = _component.Arrange(plotPackage, vectorPackage);
			// The label pass takes the package the component just returned, so it must run after
			// the component's Arrange.
			vectorPackage = new PieNudgeLabelsProcessor(10_000, 0.1f, 0.5f).Process(vectorPackage);

			return vectorPackage;
		}

		/// <inheritdoc />
		public SpacingData Measure(IPlotSpaceDefinition definition)
		{
			return SpacingData.Empty;
		}
	}
}
