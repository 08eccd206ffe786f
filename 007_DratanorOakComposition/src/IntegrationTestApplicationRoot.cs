using System;
using Dratanor.Analytics;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Testing;
using Dratanor.Oak.Core.Versioning;
using Dratanor.Serialization;
using Dratanor.WebApi;

namespace Dratanor.Oak.Composition
{
	/// <summary>
	/// Decorator over another IApplicationRoot: every property and Initialize forward unchanged to
	/// the wrapped root, so tests see the same services as the application.
	/// </summary>
	public class IntegrationTestApplicationRoot : IApplicationRoot
	{
		private readonly IApplicationRoot _applicationRoot;
		private readonly IntegrationTestHost _host;

		public IntegrationTestApplicationRoot(IApplicationRoot applicationRoot)
		{
			_applicationRoot = applicationRoot;
			// The host receives this wrapper, not the inner root, so anything it calls goes
			// through Stop here and its own shutdown runs first.
			_host = new IntegrationTestHost(this);
		}

		#region IApplicationRoot
		
		public IEnvironment Environment
		{
			get { return _applicationRoot.Environment; }
		}

		public IGlobalUIManager GlobalUIManager
		{
			get { return _applicationRoot.GlobalUIManager; }
		}

		public IHotkeyListener HotkeyListener
		{
			get { return _applicationRoot.HotkeyListener; }
		}

		public ILicenseManager LicenseManager
		{
			get { return _applicationRoot.LicenseManager; }
		}

		public IMetricsTracker MetricsTracker
		{
			get { return _applicationRoot.MetricsTracker; }
		}

		public IOutputAdapter OutputAdapter
		{
			get { return _applicationRoot.OutputAdapter; }
		}

		public ISerializationService SerializationService
		{
			get { return _applicationRoot.SerializationService; }
		}

		public SessionManager Sessions
		{
			get { return _applicationRoot.Sessions; }
		}

		public SoftwareManager SoftwareManager
		{
			get { return _applicationRoot.SoftwareManager; }
		}

		public ITopLevelExceptionHandler TopLevelExceptionHandler
		{
			get { return _applicationRoot.TopLevelExceptionHandler; }
		}

		public void Initialize()
		{
			_applicationRoot.Initialize();
		}
		
		public void Stop()
		{
			// The test host is disposed before the inner root stops, so it never outlives the
			// services it drives.
			_host.Dispose();
			_applicationRoot.Stop();
		}

		#endregion
	}
}
