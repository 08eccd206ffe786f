namespace Dratanor.Oak.Core.Modification.Contexts
{
	/// <summary>
	/// The requesting syntax structure's environment and its capabilities
	/// </summary>
	public interface ISyntaxAmbientContext
	{
		/// <summary>
		/// Looks up a value outside the syntax tree by key.
		/// </summary>
		TResult ResolveExternalReference<TKey, TResult>(TKey key);

		/// <summary>
		/// Reports whether the key can be resolved for the given result type.
		/// </summary>
		bool ValidateExternalReference<TKey, TResult>(TKey key);
	}
}
