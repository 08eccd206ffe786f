/*
 * Chooses the default multi-color scheme for a project by trying two candidate keys before
 * deferring to an inner resolver. Single-color defaults pass straight through to that resolver.
 * The constructor subscribes to the "CustomColorSchemes" enabled flag and style preference, and
 * those callbacks keep the flag and preferred key current. GetDefaultMultiColorScheme reads these
 * fields on each call. Disposing stops further updates but keeps the last values.
 */
using System.Reactive.Disposables;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Grunt.Configuration.Preferences;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class CustomDefaultColorSchemeResolver : IDefaultColorSchemeResolver, IDisposable
{
    private readonly IDefaultColorSchemeResolver _inner;
    private readonly IDisposable _subscription;
    private bool _customColorSchemesFlag;
    private readonly ResourceItemKey? _fallbackDefaultSchemeKey;
    /// <summary>
    /// Set only when a preference carries a key. A null preference or null key leaves the previous
    /// value, so once set it never returns to null.
    /// </summary>
    private ResourceItemKey? _defaultSchemeKey;

    public CustomDefaultColorSchemeResolver(Configuration.IConfiguration configuration, IDefaultColorSchemeResolver inner, ResourceItemKey? fallbackDefaultSchemeId)
    {
        _inner = inner;
        _fallbackDefaultSchemeKey = fallbackDefaultSchemeId;
        // Both subscriptions are bundled so that Dispose ends them together.
        _subscription = StableCompositeDisposable.Create(
            configuration.IsEnabledObservable("CustomColorSchemes").Subscribe(SetCustomColorSchemeFlag),
            configuration.StylePreferenceObservable<ColorSchemeStylePreferenceValue>("CustomColorSchemes").Subscribe(SetCustomColorSchemePreference));
    }

    bool DefaultSchemeExistsInResources(Project project, ResourceItemKey key)
    {
        return project.Resources.FindItem(key).HasValue;
    }

    void SetCustomColorSchemeFlag(bool flag)
    {
        _customColorSchemesFlag = flag;
    }

    void SetCustomColorSchemePreference(ColorSchemeStylePreferenceValue x)
    {
        if (x is not null)
        {
            if (x.DefaultSchemeKey is not null)
            {
                _defaultSchemeKey = ResourceItemKey.Create(x.DefaultSchemeKey.Value);
            }
        }
    }

    public void Dispose()
    {
        _subscription.Dispose();
    }

    public IColorSchemePointer GetDefaultMultiColorScheme(Project project)
    {
        // A candidate wins only if the key is also found in this project's resources. For example,
        // with the flag on but the preferred key absent from the project, control falls to the
        // fallback key and then to the inner resolver.
        if (_customColorSchemesFlag && _defaultSchemeKey is not null && DefaultSchemeExistsInResources(project, _defaultSchemeKey.Value))
        {
            return new CustomColorSchemePointer(_defaultSchemeKey.Value);
        }

        if (_fallbackDefaultSchemeKey is not null && DefaultSchemeExistsInResources(project, _fallbackDefaultSchemeKey.Value))
        {
            return new CustomColorSchemePointer(_fallbackDefaultSchemeKey.Value);
        }

        return _inner.GetDefaultMultiColorScheme(project);
    }

    public SingleColorSchemePointer GetDefaultSingleColorScheme(Project project)
    {
        return _inner.GetDefaultSingleColorScheme(project);
    }
}
