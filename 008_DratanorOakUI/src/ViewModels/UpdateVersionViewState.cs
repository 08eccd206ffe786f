namespace Dratanor.Oak.UI.ViewModels
{
	/// <summary>
	/// Update state of the update button and associated windows message.
	/// </summary>
	public enum UpdateVersionViewState
	{
		/// Default - 0
		Default,
		/// Downloading - 1
		Downloading,
		/// Installing - 2
		Installing,
		/// Updated - 3
		Updated,
		/// UpdateNotAllowed - 4
		UpdateNotAllowed
	}
}
