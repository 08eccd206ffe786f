/*
 * Drives the events library through a selection manager. The tests subscribe strongly, weakly or
 * once through an EventListener, and dispose tokens singly or through a composite. They also turn
 * an event into an observable. They count the callbacks that run after each Select or Deselect, to
 * show which subscriptions are still live and whether a weak subscriber can be collected.
 */
using System.Runtime.CompilerServices;
using Dratanor.Events;
using Dratanor.SelectionSystem;
using Dratanor.SelectionSystem.EventArguments;
using Dratanor.Tests.SelectionSystem;
using Xunit;

namespace Dratanor.Tests.Events;

/// <summary>The events library, driven by the selection manager raising its events.</summary>
public class EventTests
{
    [Fact]
    public void ASubscriberGetsEachEventOnceAndNoneAfterItUnsubscribed()
    {
        var manager = new SelectionManager();
        var listener = new EventListener();
        int changes = 0;
        // The delegate is held in a variable so that the very same instance can be passed to
        // Unsubscribe.
        EventCallback<ISelectionManager, EventArgs> onChanged = (_, _) => changes++;

        listener.SubscribeStrong(manager.SelectionChanged, onChanged);
        manager.Select(new TestSelection("a"));
        Assert.Equal(1, changes);

        listener.Unsubscribe(manager.SelectionChanged, onChanged);
        manager.Select(new TestSelection("b"));
        Assert.Equal(1, changes);
    }

    [Fact]
    public void DisposingATokenUndoesOnlyItsOwnSubscription()
    {
        var manager = new SelectionManager();
        var listener = new EventListener();
        var added = new List<string>();
        var kept = listener.SubscribeWeak<ISelectionEventProvider, SelectionAddedEventArgs>(
            manager.SelectionAdded, (_, args) => added.Add("kept " + args.Selection));
        // The collection initializer adds the second token to the composite, so disposing the
        // composite undoes that subscription and no other.
        var composite = new CompositeEventSubscriptionToken
        {
            listener.SubscribeWeak<ISelectionEventProvider, SelectionAddedEventArgs>(
                manager.SelectionAdded, (_, args) => added.Add("dropped " + args.Selection))
        };

        manager.Select(new TestSelection("a"));
        composite.Dispose();
        manager.Select(new TestSelection("b"));

        // Both handlers saw "a", and only the kept one saw "b" once the composite was disposed.
        Assert.Equal(["kept a", "dropped a", "kept b"], added);
        kept.Dispose();
        manager.Select(new TestSelection("c"));
        // With the kept token disposed too, selecting "c" adds nothing.
        Assert.Equal(3, added.Count);
    }

    [Fact]
    public void AOnceSubscriptionIsCalledForTheFirstRaiseOnly()
    {
        var manager = new SelectionManager();
        var listener = new EventListener();
        // The once listener is built over the listener passed by ref.
        var once = new EventListenerOnce(ref listener);
        int changes = 0;

        once.SubscribeStrong<ISelectionManager, EventArgs>(manager.SelectionChanged, (_, _) => changes++);
        manager.Select(new TestSelection("a"));
        manager.Select(new TestSelection("b"));

        Assert.Equal(1, changes);
    }

    [Fact]
    public void AWeakSubscriptionLetsItsSubscriberBeCollectedAndAStrongOneKeepsIt()
    {
        var manager = new SelectionManager();
        // The subscribers are made in a method that is never inlined, so no local in this frame
        // keeps them reachable when the collection runs.
        var weak = Subscribe(manager, strong: false);
        var strong = Subscribe(manager, strong: true);

        // Collects and waits for finalizers, so a subscriber held only weakly is gone before the
        // event is raised.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        manager.Select(new TestSelection("a"));

        Assert.False(weak.TryGetTarget(out _));
        Assert.True(strong.TryGetTarget(out var subscriber));
        // The strongly subscribed instance survived and got the one change raised after the
        // collection.
        Assert.Equal(1, subscriber.Changes);
    }

    [Fact]
    public void AnObservableOfAnEventEmitsItsArgumentsUntilDisposed()
    {
        var manager = new SelectionManager();
        var removed = new List<ISelection>();
        var a = new TestSelection("a");
        manager.Select(a);

        // The observable emits the arguments of each SelectionRemoved raised until its
        // subscription is disposed.
        var subscription = EventObservable.From(manager.SelectionRemoved).Subscribe(args => removed.Add(args.Selection));
        manager.Deselect(a);
        subscription.Dispose();
        manager.Select(a);
        manager.Deselect(a);

        // Only the first Deselect, made before disposal, reached the list.
        Assert.Equal([a], removed);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static WeakReference<Subscriber> Subscribe(SelectionManager manager, bool strong) =>
        new(new Subscriber(manager, strong));

    private sealed class Subscriber
    {
        /// <summary>
        /// The listener lives in the subscriber; the test shows a strong subscription keeps this
        /// object reachable through the manager, and a weak one does not.
        /// </summary>
        private EventListener _listener;

        public Subscriber(SelectionManager manager, bool strong)
        {
            if (strong) _listener.SubscribeStrong<ISelectionManager, EventArgs>(manager.SelectionChanged, OnChanged);
            else _listener.SubscribeWeak<ISelectionManager, EventArgs>(manager.SelectionChanged, OnChanged);
        }

        public int Changes { get; private set; }

        private void OnChanged(ISelectionManager sender, EventArgs args) => Changes++;
    }
}
