namespace Dratanor.PowerPoint.Augmentation
{
	/// <summary>
	/// A unique identifier.
	/// </summary>
	public interface IFeatureId<T>
	{
		/// <summary>
		/// Read-only; implementers expose no way to change it.
		/// </summary>
		T Id { get; }
	}
}
