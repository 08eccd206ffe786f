namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
	using System;

	using Dratanor.Oak.Core.Modification.Modifiers;
	using Dratanor.Oak.Core.Plotting;
	using Dratanor.Oak.Core.Tables;
	using Dratanor.Oak.Core.Filtering;

	/// <summary>
	/// A source of CAGR auxiliary values.
	/// </summary>
	public sealed class CagrAuxiliaryAnnotation
		: IAuxiliarySyntaxAnnotation
	{
		/// <summary>
		/// Constructs an instance of <see cref="CagrAuxiliaryAnnotation"/>.
		/// </summary>
		/// <param name="producer">The producer.</param>
		/// <param name="auxiliaryKey">The auxiliary key.</param>
		/// <param name="fromCategory">From category key.</param>
		/// <param name="toCategory">To category key.</param>
		public CagrAuxiliaryAnnotation(ISyntaxNodeProducer producer, ModifierAuxiliaryKey auxiliaryKey, StructureDimensionKey fromCategory, StructureDimensionKey toCategory,
			ChartDirection chartDirection)
		{
			// Only the producer is null-checked; the keys and direction are stored as given.
			this.Producer = producer ?? throw new ArgumentNullException(nameof(producer));
			this.AuxiliaryKey = auxiliaryKey;
			this.FromCategory = fromCategory;
			this.ToCategory = toCategory;
			this.ChartDirection = chartDirection;
		}

		/// <inheritdoc />
		public ISyntaxNodeProducer Producer { get; }

		/// <inheritdoc />
		public IPlotSyntaxAnnotation PlotGroupAnnotation { get; }

		/// <inheritdoc />
		public ModifierAuxiliaryKey AuxiliaryKey { get; }

		/// <summary>
		/// A CAGR between two categories, as the stacked CAGR auxiliary draws it.
		/// </summary>
		public AuxiliaryType AuxiliaryType => AuxiliaryType.StackedCagr;

		/// <inheritdoc />
		public bool IsFilled { get; } = true;

		/// <inheritdoc />
		public FilterDomain Domain => FilterDomain.Graphics;

		/// <summary>
		/// FromCategory and ToCategory bound the range over which the growth rate is measured.
		/// </summary>
		public StructureDimensionKey FromCategory { get; }

		public StructureDimensionKey ToCategory { get; }

		/// <summary>
		/// The chart direction is stored alongside the category range.
		/// </summary>
		public ChartDirection ChartDirection { get; }
	}
}
