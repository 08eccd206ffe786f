namespace Dratanor.Oak.Core.Configuration;

using global::Grunt.Configuration;
using global::Grunt.Configuration.Preferences;

/// <summary>
/// The agenda style preference of the cloud configuration, kept live through its subscription.
/// Dispose ends it.
/// </summary>
public sealed class AgendaPreferenceContainer : IAgendaPreferenceConfiguration, IDisposable
{
	private readonly IDisposable _subscription;

	public AgendaPreferenceContainer(IConfiguration configuration)
	{
		this._subscription = configuration
			.StylePreferenceObservable<DoubleStylePreferenceValue>(StylePreferenceKeys.AgendaFontSize)
			.Subscribe(x => this.AgendaFontSize = x?.Value);
	}

	public double? AgendaFontSize { get; private set; }

	public void Dispose()
	{
		this._subscription.Dispose();
	}
}
