/*
 * Describes a gauge cell graphic through an IGaugeDefinition. Equality and hash code are delegated
 * to that definition. Without an explicit definition, the default is a bar gauge. The serializer
 * writes the definition as member 0 and skips the constructor on read.
 */
using System;
using Dratanor.Oak.Core.Chart;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class GaugeStaticCellGraphics : IStaticCellGraphics, IEquatable<GaugeStaticCellGraphics>
	{
		/// <summary>
		/// The default comes from BarGaugeDefinition.Create(), so a parameterless instance equals a
		/// bar gauge only if that definition's Equals says so.
		/// </summary>
		public GaugeStaticCellGraphics()
			: this(BarGaugeDefinition.Create())
		{
		}

		public GaugeStaticCellGraphics(IGaugeDefinition definition) {
			Definition = definition;
		}

		public IGaugeDefinition Definition { get; }

		public bool Equals(GaugeStaticCellGraphics? other) => other is not null && Definition.Equals(other.Definition);

		/// <inheritdoc />
		public override bool Equals(object? obj) => obj is GaugeStaticCellGraphics other && this.Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => Definition.GetHashCode();

		public sealed class Serializer : CompositeSerializer<GaugeStaticCellGraphics>
		{
			protected override void Configure() {
				this.SkipConstructor = true;

				this.RegisterMember<IGaugeDefinition>(0, nameof(Definition));
			}
		}
	}
}
