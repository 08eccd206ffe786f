using System;
using Dratanor.Oak.Core;
using Dratanor.Logging;

namespace Dratanor.Oak.Core
{
	/// <summary>
	/// Default method of handling top-level exceptions.
	/// </summary>
	public class DefaultTopLevelExceptionHandler : ITopLevelExceptionHandler
	{
		/// <summary>
		/// Handles the exception.
		/// </summary>
		/// <param name="exception">
		/// The exception to handle.
		/// </param>
		public void HandleException(Exception exception)
		{
			// Logging is the only handling here, so the exception is neither rethrown nor shown to
			// the user.
			Logger.Log(exception);
		}
	}
}
