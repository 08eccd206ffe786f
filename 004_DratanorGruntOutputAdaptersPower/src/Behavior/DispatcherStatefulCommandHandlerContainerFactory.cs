using System;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.UI.Services;

/*
 * This type wraps a normal stateful command handler container in a dispatcher container such that all
 * commands pass through a dispatcher before reaching the inner command handler container.
 */

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    public sealed class DispatcherStatefulCommandHandlerContainerFactory : IStatefulCommandHandlerContainerFactory
    {
        private readonly IStatefulCommandHandlerContainerFactory _inner;

        public DispatcherStatefulCommandHandlerContainerFactory(IStatefulCommandHandlerContainerFactory inner)
        {
            // A null inner factory is rejected here, so Create never has to check for it.
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
        }

        public IStatefulCommandHandlerContainer Create()
        {
            // Each call asks the inner factory for a fresh container and wraps it, so every
            // container created here gets its own dispatcher wrapper.
            return new DispatcherStatefulCommandHandlerContainer(_inner.Create());
        }
    }
}
