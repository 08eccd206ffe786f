using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Office.Augmentation.Extensibility;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    /// <summary>
    /// Makes the ribbon's actions from a window's command container: each command is baked with
    /// its handler, and the action can execute while the handler's evaluator says so.
    /// </summary>
    public sealed class StatefulCommandOfficeActionFactory : IOfficeActionFactory
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public StatefulCommandOfficeActionFactory(IStatefulCommandHandlerContainer commands)
        {
            _commands = commands ?? throw new ArgumentNullException(nameof(commands));
        }

        public IOfficeAction Create<T>(T arg)
        {
            return new StatefulCommandOfficeAction(_commands.Bake(arg));
        }

        private sealed class StatefulCommandOfficeAction : IOfficeAction
        {
            private readonly IStatefulCommandHandler _handler;

            public StatefulCommandOfficeAction(IStatefulCommandHandler handler)
            {
                _handler = handler;
            }

            public bool CanExecute() => _handler.CanExecute();

            public IObservable<bool> CanExecuteChanged() => _handler.CanExecuteChanged.From().Select(_ => _handler.CanExecute());

            public void Execute() => _handler.Execute();

            public bool TryExecute() => _handler.TryExecute();
        }
    }
}
