namespace Dratanor.Oak.Core.Configuration;

using global::Grunt.Configuration;
using global::Grunt.Configuration.Preferences;

/// <summary>
/// The Gantt chart style preference of the cloud configuration, kept live through its subscription.
/// Dispose ends it.
/// </summary>
public sealed class GanttPreferenceContainer : IGanttPreferenceConfiguration, IDisposable
{
	private readonly IDisposable _subscription;

	public GanttPreferenceContainer(IConfiguration configuration)
	{
		this._subscription = configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.GanttFontSize)
			.Subscribe(x => this.GanttFontSize = x?.Value);
	}

	public double? GanttFontSize { get; private set; }

	public void Dispose()
	{
		this._subscription.Dispose();
	}
}
