/*
 * Tests how ribbon control ids reach buttons. RibbonButtonIdProvider makes ids from factory types
 * or names. RibbonButtonManager builds each factory's button with an action from an action factory
 * and raises RibbonButtonInvalidated with a button's id when its action's state changes. The
 * fallback manager takes no action factory, so its buttons show their names but stay disabled. The
 * test's own factory, action factory and counting action let each test drive the enabled state and
 * count executions.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Repurposing;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Augmentation.Extensibility;
using Xunit;

namespace Dratanor.Tests.Adapter
{
    public class RibbonButtonTests
    {
        [Fact]
        public void Ribbon_callbacks_reach_the_button_their_control_id_names()
        {
            var ids = new RibbonButtonIdProvider();
            var action = new CountingAction();
            var manager = new RibbonButtonManager(new SingleActionFactory(action),
                new IRibbonButtonFactory[] { new InsertChartButtonFactory(ids) },
                Array.Empty<IRibbonToggleButtonFactory>(),
                Array.Empty<IPowerPointRepurposedCommandHandlerFactory>());
            var invalidated = new List<string>();
            // Collects each id the manager invalidates, to check that exactly one change is
            // reported.
            using var subscription = manager.RibbonButtonInvalidated.Subscribe(invalidated.Add);

            // The asserted id is a fixed prefix plus the factory's type name; the type's own
            // namespace plays no part.
            var id = ids.CreateID<InsertChartButtonFactory>();
            var button = manager.GetRibbonButton(id);

            Assert.Equal("Dratanor.Grunt.InsertChartButtonFactory", id);
            Assert.False(button.Enabled);
            // The BehaviorSubject emits true, CanExecuteChanged passes it on, the button becomes
            // enabled and the manager invalidates its id once.
            action.State.OnNext(true);
            Assert.True(button.Enabled);
            Assert.Equal(new[] { id }, invalidated);
            button.Click();
            Assert.Equal(1, action.Executed);
            // An id no factory made gives null rather than an exception.
            Assert.Null(manager.GetRibbonButton(ids.CreateID("Unknown")));
        }

        [Fact]
        public void Without_the_command_layer_the_fallback_still_shows_each_button_but_disabled_and_inert()
        {
            var ids = new RibbonButtonIdProvider();
            var manager = new FallbackRibbonButtonManager(new IRibbonButtonFactory[] { new InsertChartButtonFactory(ids) },
                Array.Empty<IRibbonToggleButtonFactory>(), Array.Empty<IPowerPointRepurposedCommandHandlerFactory>());

            var button = manager.GetRibbonButton(ids.CreateID<InsertChartButtonFactory>());

            Assert.Equal("Insert chart", button.Name);
            Assert.False(button.Enabled);
            // The click does nothing, and the button stays disabled after it.
            button.Click();
            Assert.False(button.Enabled);
        }

        [Fact]
        public void Control_ids_need_a_name()
        {
            var ids = new RibbonButtonIdProvider();
            // Whitespace and empty names are both rejected.
            Assert.Throws<ArgumentException>(() => ids.CreateID(" "));
            Assert.Throws<ArgumentException>(() => ids.CreateID(""));
        }

        private sealed class InsertChartButtonFactory : IRibbonButtonFactory, IRibbonButtonId
        {
            private readonly string _id;

            /// <summary>
            /// The factory passes itself to get its id, the same id that
            /// CreateID&lt;InsertChartButtonFactory&gt;() gives; the test relies on this to look
            /// the button up.
            /// </summary>
            public InsertChartButtonFactory(IRibbonButtonIdProvider<IRibbonButtonId> ids) => _id = ids.CreateID(this);

            public IRibbonButton Create(IOfficeActionFactory actionFactory) =>
                new SimpleRibbonButton(_id, "Insert chart", actionFactory.Create(this), null);
        }

        private sealed class SingleActionFactory : IOfficeActionFactory
        {
            private readonly IOfficeAction _action;

            public SingleActionFactory(IOfficeAction action) => _action = action;

            /// <summary>
            /// Every call returns the one action, so the test's CountingAction is the button's
            /// action.
            /// </summary>
            public IOfficeAction Create<T>(T arg) => _action;
        }

        private sealed class CountingAction : IOfficeAction
        {
            public BehaviorSubject<bool> State { get; } = new BehaviorSubject<bool>(false);

            public int Executed { get; private set; }

            public bool CanExecute() => State.Value;

            /// <summary>
            /// BehaviorSubject replays its current value to each new subscriber; skipping it keeps
            /// a subscription from reporting a change that never happened, which would add an extra
            /// invalidation.
            /// </summary>
            public IObservable<bool> CanExecuteChanged() => State.Skip(1);

            public void Execute() => Executed++;

            /// <summary>
            /// Always executes and reports success.
            /// </summary>
            public bool TryExecute()
            {
                Execute();
                return true;
            }
        }
    }
}
