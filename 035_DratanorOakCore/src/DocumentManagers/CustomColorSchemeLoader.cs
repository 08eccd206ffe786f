/*
 * Produces color schemes, putting user-defined schemes from configuration ahead of the schemes
 * from a wrapped loader. The constructor subscribes to two "CustomColorSchemes" configuration
 * streams, an enabled flag and a scheme preference, and each callback only stores the latest
 * value. Load reads those stored values, and Dispose ends both subscriptions together.
 */
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Grunt.Configuration.Preferences;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class CustomColorSchemeLoader : IColorSchemeLoader, IDisposable {

	private readonly IDisposable _subscription;
	private readonly IColorSchemeLoader _inner;
	private ColorSchemeStylePreferenceValue? _customColorSchemePreference;
	private bool _customColorSchemesFlag;

	public CustomColorSchemeLoader(Configuration.IConfiguration configuration, IColorSchemeLoader inner) {
		_inner = inner;
		_subscription = System.Reactive.Disposables.StableCompositeDisposable.Create(
			configuration.IsEnabledObservable("CustomColorSchemes")
				.Subscribe(SetCustomColorSchemeFlag),
			configuration.StylePreferenceObservable<ColorSchemeStylePreferenceValue>("CustomColorSchemes")
				.Subscribe(SetCustomColorSchemePreference)
		);
	}

	/// <summary>
	/// Only discrete schemes carry a color list. Any other kind of scheme maps to an empty array,
	/// which Load then skips.
	/// </summary>
	private System.Collections.Immutable.ImmutableArray<global::Grunt.Chromatics.Color> ConvertIntoColors(IColorSchemeValue colorScheme) {
		return colorScheme switch {
			DiscreteColorSchemeValue discreteScheme => discreteScheme.Colors,
			_ => []
		};
	}

	private void SetCustomColorSchemeFlag(bool flag) {
		_customColorSchemesFlag = flag;
	}

	private void SetCustomColorSchemePreference(ColorSchemeStylePreferenceValue x) {
		_customColorSchemePreference = x;
	}

	public void Dispose()
		=> _subscription.Dispose();

	public IEnumerable<IResourceColorScheme> Load() {

		// Load is an iterator, so this check runs when enumeration starts, not when Load is
		// called. Custom schemes appear only while the flag is true and a preference has arrived;
		// before that, only the inner loader's schemes come back.
		if (_customColorSchemesFlag && _customColorSchemePreference is not null) {
			foreach (var preferenceValue in _customColorSchemePreference.Schemes) {
				var colors = ConvertIntoColors(preferenceValue);
				if (colors.Any()) {
					yield return new CustomColorScheme(ResourceItemKey.Create(preferenceValue.Key), preferenceValue.Name, colors);
				}
			}
		}

		foreach (var colorScheme in _inner.Load())
			yield return colorScheme;
	}
}
