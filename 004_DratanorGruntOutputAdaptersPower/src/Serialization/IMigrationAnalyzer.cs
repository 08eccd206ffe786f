/*
 * Turns a project into a resulting project, paired with a version barrier.
 */
using Dratanor.Oak.Core.DocumentModel;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    internal interface IMigrationAnalyzer
    {
        Version Barrier { get; }

        Project Analyze(Project project);
    }
}
