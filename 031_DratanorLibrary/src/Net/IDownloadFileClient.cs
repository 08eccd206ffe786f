using System;
using System.Threading.Tasks;

namespace Dratanor.Library.Net;
/// <summary>
/// Represents a general purpose download file client.
/// </summary>
public interface IDownloadFileClient
{
	/// <summary>
	/// The returned string is a path; progress values are integers, as used by IWebClient.
	/// </summary>
	Task<string> DownloadFile(WebFile webFile, string filepath, IProgress<int> progress);
}
