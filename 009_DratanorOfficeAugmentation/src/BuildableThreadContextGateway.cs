using System.Collections.Immutable;

namespace Dratanor.Office.Augmentation
{
	/// <summary>
	/// Sets the context of every gateway added, in the order they were added.
	/// </summary>
	public sealed class BuildableThreadContextGateway : IBuildableThreadContextGateway
	{
		private ImmutableList<IThreadContextGateway> _gateways = ImmutableList<IThreadContextGateway>.Empty;

		public void Add(IThreadContextGateway gateway) => ImmutableInterlocked.Update(ref _gateways, x => x.Add(gateway));

		public void SetThreadContext()
		{
			foreach (var gateway in _gateways)
				gateway.SetThreadContext();
		}
	}
}
