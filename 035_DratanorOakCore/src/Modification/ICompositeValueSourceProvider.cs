using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Modification
{
	/// <summary>
	/// Data equality is declared against IModifier, so a provider can be compared with any
	/// modifier, not only with other providers.
	/// </summary>
	public interface ICompositeValueSourceProvider : IModifier, IDataEquatable<IModifier>
	{
		/// <returns>Returns the custom <see cref="SeriesStructure"/>.</returns>
		SeriesStructure ValueSource { get; }

		/// <returns>Returns a new <see cref="ICompositeValueSourceProvider"/> with the provided <see cref="SeriesStructure"/>.</returns>
		/// <remarks>
		///     The new object will have the same type as the old one.
		/// </remarks>
		ICompositeValueSourceProvider WithValueSource(SeriesStructure valueSource);
	}
}
