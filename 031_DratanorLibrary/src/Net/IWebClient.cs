/*
 * Declares downloads from a URI, either into a caller-supplied stream or to a named file,
 * optionally reporting integer progress.
 */
using System;
using System.IO;
using System.Threading.Tasks;

namespace Dratanor.Library.Net;

public interface IWebClient
{
	Task DownloadFileAsync(Uri address, Stream stream);
	Task DownloadFileTaskAsync(Uri address, string fileName);
	Task DownloadFileTaskAsync(Uri address, string fileName, IProgress<int> progress);
}
