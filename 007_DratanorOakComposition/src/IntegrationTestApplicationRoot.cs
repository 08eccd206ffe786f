using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Dratanor.Analytics;
using Dratanor.Input;
using Dratanor.Library;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Adapters;
using Dratanor.Oak.Core.Environment;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization;
using Dratanor.WebApi;

namespace Dratanor.Oak.Composition
{
	/// <summary>
	/// Decorator over another IApplicationRoot: every property and InitializeAsync forward unchanged to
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
			// through Dispose here and its own shutdown runs first.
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

		public IApplicationStateManager LicenseManager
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

		public ISessionManager Sessions
		{
			get { return _applicationRoot.Sessions; }
		}

		public ITopLevelExceptionHandler TopLevelExceptionHandler
		{
			get { return _applicationRoot.TopLevelExceptionHandler; }
		}

		public Task InitializeAsync(Dispatcher dispatcher)
		{
			return _applicationRoot.InitializeAsync(dispatcher);
		}
		
		public void Dispose()
		{
			// The test host is disposed before the inner root stops, so it never outlives the
			// services it drives.
			_host.Dispose();
			_applicationRoot.Dispose();
		}

		#endregion
	}
}
