/*
 * Names one fixed color as a chart color key. The serializer stores just that color in slot 0, and
 * two keys are data-equal when their colors are equal.
 */
using System.Windows.Media;
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class SingleColorKey : IChartColorKey
	{
		public sealed class Serializer : CompositeSerializer<SingleColorKey>
		{
			protected override void Configure()
			{
				SkipConstructor=true;

				RegisterMember<Color>(0, nameof(SingleColorKey.Color));
			}
		}

		public SingleColorKey(Color color)
		{
			Color=color;
		}

		public Color Color { get; }

		public bool IsDataEqual(IChartColorKey other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (!(other is SingleColorKey ssc))
				return false;

			// Any key of another type, including automatic or scheme keys, is unequal even if it
			// would yield the same color.
			return Color==ssc.Color;
		}
	}
}
