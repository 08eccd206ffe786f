/*
 * Wraps one IStatefulCommandHandlerContainer, exposed as Commands. The constructor refuses null,
 * though default(StatefulCommandHandlerFactoryArgs) bypasses it and leaves Commands null.
 */
using System;
using Dratanor.Oak.Core.Behavior;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public struct StatefulCommandHandlerFactoryArgs
    {
        public StatefulCommandHandlerFactoryArgs(IStatefulCommandHandlerContainer statefulCommandHandlerContainer)
        {
            Commands = statefulCommandHandlerContainer ?? throw new ArgumentNullException(nameof(statefulCommandHandlerContainer));
        }

        public IStatefulCommandHandlerContainer Commands { get; }
    }
}
