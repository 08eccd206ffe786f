namespace Dratanor.Library.Net;
/// <summary>Navigates a browser to a given URL.</summary>
public interface IUrlNavigation
{
	/// <summary>Navigates to the specified URL.</summary>
	/// <param name="url">The URL</param>
	void Navigate(string url);
}
