/*
 * Builds one color environment from the injected scheme loader on the first request and returns
 * that same instance on every later call, so all callers share one environment.
 */
using System;
using Dratanor.Oak.Core.DocumentManagers;

namespace Dratanor.Oak.Core.Environment
{
	public class ColorEnvironmentFactory : IColorEnvironmentFactory
	{
		private readonly IColorSchemeLoader _gruntColorSchemeLoader;
		private IColorEnvironment _colorEnvironment;

		public ColorEnvironmentFactory(IColorSchemeLoader gruntColorSchemeLoader)
		{
			_gruntColorSchemeLoader=gruntColorSchemeLoader ?? throw new ArgumentNullException(nameof(gruntColorSchemeLoader));
		}

		public IColorEnvironment GetColorEnvironment()
		{
			if (_colorEnvironment==null)
				_colorEnvironment=new ColorEnvironment(_gruntColorSchemeLoader);

			return _colorEnvironment;
		}
	}
}
