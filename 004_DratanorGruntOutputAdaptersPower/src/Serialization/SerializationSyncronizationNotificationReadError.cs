/*
 * A stateless read-error notification: any two instances are equal and share one fixed hash, so a
 * set holds at most one of them.
 */
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public class SerializationSyncronizationNotificationReadError : IProjectMergeNotification
	{

		public override bool Equals(object obj)
		{
			var error = obj as SerializationSyncronizationNotificationReadError;

			return error != null;
		}

		public override int GetHashCode()
		{
			return 89747;
		}
	}
}
