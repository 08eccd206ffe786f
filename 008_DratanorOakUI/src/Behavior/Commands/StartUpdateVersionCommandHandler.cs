/*
 * Starts a software update without blocking the caller. Execute begins an asynchronous download of
 * the command's version package and forgets the task, and once the download finishes the response
 * goes to the software manager's Update. The command object carries the package and the manager,
 * and both must be non-null.
 */
using Dratanor.Library.Asynchronous;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Versioning;
using static Dratanor.Oak.Core.Versioning.SoftwareService;
using System.Threading.Tasks;

namespace Dratanor.Oak.UI.Behavior.Commands
{
	public sealed class StartUpdateVersionCommand
	{
		public StartUpdateVersionCommand(CheckVersionPackage package, SoftwareManager softwareManager)
		{
			this.SoftwareManager = softwareManager ?? throw new System.ArgumentNullException(nameof(softwareManager));
			this.VersionPackage = package ?? throw new System.ArgumentNullException(nameof(package));
		}

		public SoftwareManager SoftwareManager
		{
			get;
		}

		public CheckVersionPackage VersionPackage
		{
			get;
		}
	}

	public sealed class StartUpdateVersionCommandHandler : ICommandHandler<StartUpdateVersionCommand>
	{
		#region Methods

		private async Task Download(StartUpdateVersionCommand command)
		{
			var request = new DownloadRequest(command.VersionPackage);
			DownloadResponse response;

			try
			{
				response = await command.SoftwareManager.DownloadAsync(request);
			}
			catch (DownloadInProgressException)
			{
				// If a download is already in progress, this request ends quietly and no update is
				// applied.
				return;
			}
			catch (DownloadException ex)
			{
				throw UserViewableException.CreateFromException(ex);
			}

			// This line is reached only after a successful download, and exceptions thrown by
			// Update are not caught here.
			command.SoftwareManager.Update(response);
		}

		#endregion Methods

		#region ICommandHandler Members

		public void Execute(StartUpdateVersionCommand command)
		{
			Async.Forget(Download(command));
		}

		#endregion
	}
}
