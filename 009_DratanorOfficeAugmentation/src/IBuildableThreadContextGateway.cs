namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// A thread context gateway that more gateways can be added to; setting the context sets
	/// theirs too.
	/// </summary>
	public interface IBuildableThreadContextGateway : IThreadContextGateway
	{
		void Add(IThreadContextGateway gateway);
	}
}
