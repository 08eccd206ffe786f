/*
 * Describes a Harvey ball cell graphic by its step count. Two instances with the same Steps are
 * equal and hash alike. The count is serialized as member 0.
 */
using System;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification.Styling
{
	public sealed class HarveyBallStaticCellGraphics : IStaticCellGraphics, IEquatable<HarveyBallStaticCellGraphics>
	{
		public HarveyBallStaticCellGraphics(int steps) {
			Steps = steps;
		}

		public int Steps { get; }

		public bool Equals(HarveyBallStaticCellGraphics? other) => other is not null && Steps == other.Steps;

		/// <inheritdoc />
		public override bool Equals(object? obj) => obj is HarveyBallStaticCellGraphics other && Equals(other);

		/// <inheritdoc />
		public override int GetHashCode() => Steps.GetHashCode();

		public sealed class Serializer : CompositeSerializer<HarveyBallStaticCellGraphics>
		{
			protected override void Configure() {
				this.SkipConstructor = true;

				this.RegisterMember<int>(0, nameof(Steps));
			}
		}
	}
}
