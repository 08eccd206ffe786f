/*
 * Design-time download-center data flagging a new version, with a fixed current version string.
 */
using System;
using Dratanor.Library.Extensions;

namespace Dratanor.Oak.UI.Design
{
	internal class DownloadCenterDVM3 : DownloadCenterDVM
	{
		public DownloadCenterDVM3()
		{
			NewVersionAvailable = true;
			CurrentVersion = new Version(2, 2019, 999).ToDisplay();
		}
	}
}
