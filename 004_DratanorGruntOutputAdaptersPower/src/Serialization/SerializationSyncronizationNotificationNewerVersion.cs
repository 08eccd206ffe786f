/*
 * A merge notification that carries a version. Two notifications are equal when their versions are
 * equal, and the hash code is derived from the version alone to match that equality.
 */
using System;
using System.Collections.Generic;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public class SerializationSyncronizationNotificationNewerVersion : IProjectMergeNotification
	{
		public SerializationSyncronizationNotificationNewerVersion(Version version)
		{
			Version = version;
		}

		public Version Version { get; }

		public override bool Equals(object obj)
		{
			var version = obj as SerializationSyncronizationNotificationNewerVersion;
			// Version's == operator compares by value and handles nulls, so two notifications with
			// null versions are also equal.
			return version != null && Version == version.Version;
		}

		public override int GetHashCode()
		{
			return 460171812 + EqualityComparer<Version>.Default.GetHashCode(Version);
		}
	}
}
