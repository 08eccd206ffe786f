/*
 * Holds six drawing settings for a Gantt plot element as an immutable record. The constructor sets
 * all six, init accessors let with-expressions copy it with changes, and Deconstruct hands them
 * back in constructor order.
 */
using System.Collections.Immutable;
using System.Reactive;
using Grunt.Chromatics;
using System.Xml.Serialization;
using Dratanor.Elements.Primitives;

#pragma warning disable

namespace Dratanor.Oak.Core.PlotRendering {
	public record GanttPlotElementStyle
		:IChartElementStyle {
		public GanttPlotElementStyle( IBrush Fill, Pen Stroke, Color LineColor, double LineThickness, int ZOrder, Dratanor.Oak.Core.Enums.MarkerKind MarkerKind ) {
			this.Fill = Fill;
			this.Stroke = Stroke;
			this.LineColor = LineColor;
			this.LineThickness = LineThickness;
			this.ZOrder = ZOrder;
			this.MarkerKind = MarkerKind;
		}

		public IBrush Fill { get; init; }

		public Pen Stroke { get; init; }

		public Color LineColor { get; init; }

		public double LineThickness { get; init; }

		public int ZOrder { get; init; }

		public Dratanor.Oak.Core.Enums.MarkerKind MarkerKind { get; init; }

		/// <summary>
		/// A record with a plain constructor gets no positional deconstruction from the language,
		/// so this method lets callers write var (fill, stroke, ...) = style.
		/// </summary>
		public void Deconstruct( out IBrush Fill, out Pen Stroke, out Color LineColor, out double LineThickness, out int ZOrder, out Dratanor.Oak.Core.Enums.MarkerKind MarkerKind ) {
			Fill = this.Fill;
			Stroke = this.Stroke;
			LineColor = this.LineColor;
			LineThickness = this.LineThickness;
			ZOrder = this.ZOrder;
			MarkerKind = this.MarkerKind;
		}
	}
}
