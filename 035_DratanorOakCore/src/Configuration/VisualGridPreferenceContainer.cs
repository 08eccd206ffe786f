/*
 * Subscribes to the "VisualGridFontSize" style preference when constructed and keeps its latest
 * non-null value in VisualGridFontSize until the container is disposed.
 */
using System.Reactive.Disposables;
using Grunt.Configuration.Preferences;

namespace Dratanor.Oak.Core.Configuration;

// Nullables are used to identify if the setting has been set or not
public sealed class VisualGridPreferenceContainer : IVisualGridPreferenceContainer, IDisposable
{
    private readonly IDisposable _subscription;

    public VisualGridPreferenceContainer(IConfiguration configuration)
    {
        // MapProperties is a lazy iterator. The subscriptions are created when
        // StableCompositeDisposable.Create enumerates it, and all of them end together on Dispose.
        _subscription = StableCompositeDisposable.Create(MapProperties(configuration));
    }

    public double? VisualGridFontSize { get; private set; }

    private IEnumerable<IDisposable> MapProperties(IConfiguration configuration)
    {
        yield return configuration.StylePreferenceObservable<DoubleStylePreferenceValue>("VisualGridFontSize").Subscribe(SetVisualGridFontSize);
    }

    private void SetVisualGridFontSize(DoubleStylePreferenceValue? x)
    {
        // A null preference value is ignored, so the last size is kept. The property stays null
        // until the first non-null value arrives.
        if (x is not null)
        {
            VisualGridFontSize = x.Value;
        }
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }
}
