/*
 * Wraps a RibbonButtonManager and forwards every invalidation stream and lookup to it unchanged.
 * The button, toggle-button and repurposed-command factories are handed straight through. Only the
 * action factory is replaced, with one whose actions can never run. Callers get the core manager's
 * buttons and command handlers, and any action the core manager makes from this factory is inert.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Office.Augmentation.Extensibility;
using Dratanor.Office.Primitives;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon
{
    public sealed class FallbackRibbonButtonManager : IFallbackRibbonButtonManager
    {
        private readonly RibbonButtonManager _coreRibbonButtonManager;
        /// <summary>
        /// Field initializers run before the constructor body, so this factory already exists when
        /// it is passed to the core manager.
        /// </summary>
        private readonly InertOfficeActionFactory _officeActionFactory = new InertOfficeActionFactory();

        public FallbackRibbonButtonManager(
            IEnumerable<IRibbonButtonFactory> ribbonButtonFactories,
            IEnumerable<IRibbonToggleButtonFactory> ribbonToggleButtonFactories,
            IEnumerable<IPowerPointRepurposedCommandHandlerFactory> repurposedCommandHandlerFactories)
        {
            _coreRibbonButtonManager = new RibbonButtonManager(
                _officeActionFactory,
                ribbonButtonFactories,
                ribbonToggleButtonFactories,
                repurposedCommandHandlerFactories);
        }

        public IObservable<RepurposedCommandID> RepurposedCommandInvalidated => _coreRibbonButtonManager.RepurposedCommandInvalidated;

        public IObservable<string> RibbonButtonInvalidated => _coreRibbonButtonManager.RibbonButtonInvalidated;

        public IObservable<string> RibbonToggleButtonInvalidated => _coreRibbonButtonManager.RibbonToggleButtonInvalidated;

        public IOfficeAction GetRepurposedCommandAction(RepurposedCommandID commandId) => _coreRibbonButtonManager.GetRepurposedCommandAction(commandId);

        public IRibbonButton GetRibbonButton(string buttonId) => _coreRibbonButtonManager.GetRibbonButton(buttonId);

        public IRibbonToggleButton GetRibbonToggleButton(string buttonId) => _coreRibbonButtonManager.GetRibbonToggleButton(buttonId);

        private sealed class InertOfficeActionFactory : IOfficeActionFactory
        {
            /// <summary>
            /// Create ignores its argument and returns this one shared instance for any T.
            /// </summary>
            private static IntertOfficeAction s_officeAction = new IntertOfficeAction();

            public IOfficeAction Create<T>(T arg) => s_officeAction;
        }

        private sealed class IntertOfficeAction : IOfficeAction
        {
            /// <summary>
            /// Never emits and never completes, so subscribers never see a change from the false
            /// that CanExecute reports.
            /// </summary>
            public IObservable<bool> CanExecuteChanged() => Observable.Never<bool>();

            public bool CanExecute() => false;

            public void Execute()
            {
            }

            /// <summary>
            /// Reports false, in line with CanExecute, while Execute returns without doing
            /// anything.
            /// </summary>
            public bool TryExecute() => false;
        }
    }
}
