/*
 * Runs key-uniqueness resolution as a migration step. The barrier version is supplied by the
 * caller rather than fixed. Analyze hands the whole project to a new EnsureKeyUniquenessProcess
 * built with the injected page object key generator and returns its result. Both constructor
 * arguments are required, and a null throws ArgumentNullException.
 */
using System;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.Cloning;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
	internal sealed class EnsureKeyUniquenessAnalyzer : IMigrationAnalyzer
	{
		private readonly IUniqueKeyGenerator<PageObjectKey> _pageObjectKeyGenerator;

		public Version Barrier { get; }

		public EnsureKeyUniquenessAnalyzer(Version barrier, IUniqueKeyGenerator<PageObjectKey> pageObjectKeyGenerator)
		{
			Barrier = barrier ?? throw new ArgumentNullException(nameof(barrier));
			_pageObjectKeyGenerator = pageObjectKeyGenerator ?? throw new ArgumentNullException(nameof(pageObjectKeyGenerator));
		}

		public Project Analyze(Project project)
		{
			return new EnsureKeyUniquenessProcess(_pageObjectKeyGenerator).Resolve(project);
		}
	}
}
