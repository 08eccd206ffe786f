/*
 * Turns notifications into display text and classifies them by severity.
 */
namespace Dratanor.Oak.Core.NotificationSystem
{
	public static class PageObjectNotificationExtensions
	{
		/// <summary>
		/// When a saved-with-newer-version notification has no current version, the text names only
		/// the saved version; otherwise both values appear in parentheses.
		/// </summary>
		public static string FriendlyMessage(this IPageObjectNotification notification)
		{
			// Arms are tested top to bottom and the first matching type wins. Descriptive types
			// return their own Description, the others return fixed text, and any unlisted type or
			// a null receiver falls to "Unknown".
			return notification switch
			{
				SimplePageObjectNotification x => x.Description,
				SimplePageObjectModifierNotification x => x.Description,
				ModifierFontNotAvailableNotification x => x.Description,
				SavedWithNewerVersionPageObjectNotification x => x.CurrentVersion is not null ? $"Saved with a newer version ({x.Version}) than the current ({x.CurrentVersion})" : $"Saved with a newer version ({x.Version})",
				NewDataAvailablePageObjectNotification => "New data available",
				UpdateLogosPageObjectNotification => "Logos have been updated",
				DataErrorPageObjectNotification => "Data connection is unavailable",
				PlotDefinitionSourceUnavailableNotification => "The source plot is unavailable. This object cannot be updated until the source is available again.",
				ThemeFontNotAvailableNotification => "Theme font not available",
				FontNotAvailableNotification x => $"Font not available: {x.FontFamilyName}",
				InvalidChartDataNotification => "Invalid chart data",
				MinMaxSettingsNotification => $"Invalid min/max settings",
				MinMaxPlotSettingsNotification => $"Invalid min/max plot settings",
				NoColumnsNotification => "No columns",
				NoRowsNotification => "No rows",
				NoAgendaChaptersNotification => "No agenda chapters",
				RenderFailedPageObjectNotification => "Render failed",
				_ => "Unknown",
			};
		}

		/// <summary>
		/// Only Error severity counts, so Warning returns false; a null receiver throws when
		/// Severity is read.
		/// </summary>
		public static bool IsError(this IPageObjectNotification notification) => notification.Severity == NotificationSeverity.Error;
	}
}
