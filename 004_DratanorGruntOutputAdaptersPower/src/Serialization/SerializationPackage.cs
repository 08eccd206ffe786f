/*
 * Pairs a project with a version for storage. The nested Serializer maps members to fixed numeric
 * slots, and Migrate fills in a default version when older data lacks one. IsDataEqual compares
 * the project by data and the version by value. WithProject swaps the project while keeping the
 * version.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public sealed class SerializationPackage : IDataEquatable<SerializationPackage>
	{
		public sealed class Serializer : CompositeSerializer<SerializationPackage>
		{
			protected override void Configure()
			{
				SkipConstructor = true;

				RegisterMember<Project>(0, nameof(Project));
				// Slot 1 is kept as obsolete rather than reused, so slots 0 and 2 keep their
				// numbers.
				RegisterObsolete(1);
				RegisterMember<Version>(2, nameof(Version));
			}

			protected override void Migrate(IMigrationMessage message)
			{
				// Data written without slot 2 is read as version 1.0.0.0.
				message.SetMigrationDefaultValue(2, new Version(1, 0, 0, 0));
			}
		}

		public SerializationPackage(Project project, Version version)
		{
			Project = project ?? throw new ArgumentNullException(nameof(project));
			Version = version;
		}

		public Project Project { get; }

		public Version Version { get; }

		public bool IsDataEqual(SerializationPackage other)
		{
			if (other == null)
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			return Project.IsDataEqual(other.Project) && Version.Equals(other.Version);
		}

		public SerializationPackage WithProject(Project project)
		{
			return new SerializationPackage(project, Version);
		}
	}
}
