/*
 * Carries the outcome of a merge: the resulting serialization package plus an immutable list of
 * merge notifications. The nested Builder collects notifications one at a time or in ranges, and
 * ToResult freezes them together with a package, which must not be null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Oak.Core.Serialization;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	public class SerializationMergeResult
	{
		internal class Builder
		{
			private ImmutableArray<IProjectMergeNotification>.Builder _errors = ImmutableArray.CreateBuilder<IProjectMergeNotification>();

			public void Add(IProjectMergeNotification error)
			{
				_errors.Add(error);
			}

			public void AddRange(IEnumerable<IProjectMergeNotification> errors)
			{
				_errors.AddRange(errors);
			}

			/// <summary>
			/// ToImmutable copies the current contents, so notifications added afterwards do not
			/// appear in a result that was already produced.
			/// </summary>
			public SerializationMergeResult ToResult(SerializationPackage package)
			{
				return new SerializationMergeResult(package, _errors.ToImmutable());
			}
		}

		public SerializationMergeResult(SerializationPackage package, ImmutableArray<IProjectMergeNotification> errors)
		{
			Package = package ?? throw new ArgumentNullException(nameof(package));
			Errors = errors;
		}

		public ImmutableArray<IProjectMergeNotification> Errors { get; }

		public SerializationPackage Package { get; }
	}
}
