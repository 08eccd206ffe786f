/*
 * Resolves settings from feature flag, cloud and runtime sources. Boolean keys go through
 * IsEnabled, where runtime values decide unless cloud or feature flags explicitly disable the key.
 * Endpoint and origin strings come only from feature flags, with fallback keys and defaults. Style
 * preferences are passed straight through from the cloud source.
 */
namespace Dratanor.Oak.Core.Configuration;

using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using global::Grunt.Configuration;
using global::Grunt.Configuration.Preferences;

/// <summary>
/// Combines multiple configurations in order of precedence to final value:
/// 1. Runtime configuration (values set during application run)
/// 2. Feature flag configuration. When a feature flag is disabled, it is disabled in any other configuration.
/// </summary>
public sealed class MainConfiguration : IConfiguration
{
	public MainConfiguration(
		IFeatureFlagConfiguration FeatureFlagConfiguration,
		ICloudConfiguration CloudConfiguration,
		Oak.Core.Configuration.IRuntimeConfiguration RuntimeConfiguration)
	{
		this._featureFlags = FeatureFlagConfiguration;
		this._cloud = CloudConfiguration;
		this._runtime = RuntimeConfiguration;
	}

	private IFeatureFlagConfiguration _featureFlags;
	private ICloudConfiguration _cloud;
	private Oak.Core.Configuration.IRuntimeConfiguration _runtime;

	public int CacheSize
	{
		get => 512;
	}

	public string LegacyDratanorApiBaseUrl =>
		this.GetString(
			FeatureFlags.LegacyDratanorApiBaseUrl,
			FeatureFlags.DratanorApiBaseUrl)
		?? this.WebEndpoints.LegacyApi;

	public Uri PublicApiBaseUri =>
		GetUriOrDefault(
			this.GetString(FeatureFlags.PublicApiBaseUri, FeatureFlags.PublicApiBaseUrl),
			this.WebEndpoints.PublicApi);

	public Uri LegacyGruntApiBaseUri =>
		GetUriOrDefault(
			this.GetString(FeatureFlags.LegacyGruntApiBaseUri, FeatureFlags.LegacyGruntApiBaseUrl, FeatureFlags.GruntApiBaseUrl),
			this.WebEndpoints.GruntApi);

	/// <summary>
	/// A value such as "a; b;;" becomes two entries. A value made only of separators gives an empty
	/// list rather than the default, because GetString already returned non-blank text.
	/// </summary>
	public IReadOnlyList<string> AssetLinkOrigins =>
		this.GetString(FeatureFlags.AssetLinkOrigins)?.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
		?? ["https://assets.grunt.io"];

	public IReadOnlyList<string> AssetLinkDeliveryOrigins =>
		this.GetString(FeatureFlags.AssetLinkDeliveryOrigins)?.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
		?? [];

	/// <summary>
	/// Re-runs the full IsEnabled rule whenever the runtime or cloud source signals the key, and
	/// drops repeated results. A change in the feature flag source alone raises no notification.
	/// </summary>
	public IObservable<bool> IsEnabledObservable(string key) =>
		this._runtime.IsEnabledObservable(key)
			.Merge(this._cloud.IsEnabledObservable(key))
			.Select(_ => this.IsEnabled(key))
			.DistinctUntilChanged();

	public bool IsEnabled(string key)
	{
		// We only really want to change stuff when testing locally on development, so a few special
		// cases get special treatment.
		if (key is "LocalWebServer" or "StagingWebServer")
		{
			// These keys ignore cloud and runtime values, and an unset flag counts as false.
			return this._featureFlags.IsEnabled(key) ?? false;
		}

		// Cloud wins over feature flags, and only an explicit false vetoes. For example, cloud
		// null, flag true and runtime false gives false. Cloud true with runtime null gives true.
		// Runtime true with both others unset gives true.
		var ffEnabled = (this._cloud.IsEnabled(key) ?? this._featureFlags.IsEnabled(key));
		if (ffEnabled == false)
		{
			return false;
		}

		var runtimeEnabled = this._runtime.IsEnabled(key);
		if (runtimeEnabled == null)
		{
			return ffEnabled ?? false;
		}

		return runtimeEnabled.Value;
	}

	public IObservable<T> StylePreferenceObservable<T>(string key)
		where T : IStylePreferenceValue
	{
		return this._cloud.StylePreferenceObservable<T>(key);
	}

	/// <summary>
	/// Returns the first feature flag value, in key order, that isn't null or whitespace, so
	/// earlier keys take priority over later fallbacks; returns null if none qualifies.
	/// </summary>
	private string? GetString(params ReadOnlySpan<string> keys)
	{
		foreach (var key in keys)
		{
			var value = this._featureFlags.GetString(key);

			if (!string.IsNullOrWhiteSpace(value))
			{
				return value;
			}
		}

		return null;
	}

	/// <summary>
	/// Accepts only absolute http or https URIs, and anything else, null included, takes the
	/// fallback. Constructing the fallback throws if that string is itself malformed.
	/// </summary>
	private static Uri GetUriOrDefault(string? configuredValue, string fallbackValue)
	{
		if (Uri.TryCreate(configuredValue, UriKind.Absolute, out var parsedUrl)
			&& (parsedUrl.Scheme == Uri.UriSchemeHttp || parsedUrl.Scheme == Uri.UriSchemeHttps))
		{
			return parsedUrl;
		}

		return new Uri(fallbackValue);
	}
}
