/*
 * Immutable settings for one waterfall series, holding a single AboveSumLine flag. Instances are
 * built through Create or WithAboveSumLine and read back by the nested serializer. Two settings
 * are equal only when both are of this type and their flags match.
 */
using Dratanor.Serialization.Composites;
using System;

namespace Dratanor.Oak.Core.Chart
{
	public sealed class WaterfallPlotSeriesSettings : IPlotSeriesSettings, IEquatable<IPlotSeriesSettings>
	{
		#region FACTORIES

		/// <summary>
		/// The constructor is private, so outside code creates instances here.
		/// </summary>
		public static WaterfallPlotSeriesSettings Create(
			bool aboveSumLine)
		{
			return new WaterfallPlotSeriesSettings(
				aboveSumLine);
		}

		#endregion

		#region SERIALIZER

		public sealed class Serializer : CompositeSerializer<WaterfallPlotSeriesSettings>
		{
			#region OVERRIDES

			protected override void Configure()
			{
				SkipConstructor = true;

				// Member index 0 is bound to AboveSumLine by name, so renaming the property or
				// changing the index changes what this member maps to.
				RegisterMember<bool>(0, nameof(AboveSumLine));
			}

			#endregion
		}

		#endregion

		#region CONSTRUCTOR

		private WaterfallPlotSeriesSettings(
			bool aboveSumLine)
		{
			AboveSumLine = aboveSumLine;
		}

		#endregion

		#region PUBLIC PROPERTIES

		public bool AboveSumLine { get; }

		#endregion

		#region SIMILARITY

		public bool Equals(IPlotSeriesSettings other)
		{
			// On interface-typed operands, == compares references.
			if (other == this)
			{
				return true;
			}

			if (other is null)
			{
				return false;
			}

			// Settings of any other type are never equal, even when a flag value would match.
			if (other is not WaterfallPlotSeriesSettings status)
			{
				return false;
			}

			return AboveSumLine == status.AboveSumLine;
		}

		#endregion

		#region COMPARABILITY

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(obj, this))
			{
				return true;
			}

			if (obj is null)
			{
				return false;
			}

			if (obj is not IPlotSeriesSettings other)
			{
				return false;
			}

			return Equals(other);
		}

		public override int GetHashCode()
		{
			// Every instance returns this same value, so equal instances always get equal hash
			// codes whatever their flag.
			return -861541321;
		}

		#endregion

		#region OTHER

		/// <summary>
		/// Always returns a new instance, even when the flag is unchanged; this one stays as it is.
		/// </summary>
		public WaterfallPlotSeriesSettings WithAboveSumLine(bool aboveSumLine)
		{
			return new WaterfallPlotSeriesSettings(
				aboveSumLine);
		}

		#endregion
	}
}
