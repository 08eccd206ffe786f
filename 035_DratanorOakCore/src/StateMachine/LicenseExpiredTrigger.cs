/*
 * A trigger with no data that also falls back to the trial prompt.
 */
using Dratanor.WebApi.Models.UserGuide;

namespace Dratanor.Oak.Core.StateMachine
{
	public sealed class LicenseExpiredTrigger : ITrigger
	{
		public LicenseExpiredTrigger()
		{
		}
	}
}
