/*
 * Stands for a color choice that carries no data. One shared instance represents it, and any two
 * automatic keys compare as data-equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Modification
{
	public sealed class AutomaticColorKey : IChartColorKey
	{
		/// <summary>
		/// The constructor is private, so the static Instance is the only value this class creates,
		/// and the serializer hands back that same instance.
		/// </summary>
		private AutomaticColorKey()
		{
		}

		public bool IsDataEqual(IChartColorKey other)
		{
			if (ReferenceEquals(this, other))
				return true;

			if (!(other is AutomaticColorKey))
				return false;

			return true;
		}

		public sealed class Serializer : CompositeSerializer<AutomaticColorKey>
		{
			protected override void Configure()
			{
			}

			/// <summary>
			/// No members are registered, so deserializing reads nothing and returns the shared
			/// instance.
			/// </summary>
			protected override AutomaticColorKey ConstructType(IMessage message)
			{
				return Instance;
			}
		}

		public static AutomaticColorKey Instance { get; }=new AutomaticColorKey();
	}
}
