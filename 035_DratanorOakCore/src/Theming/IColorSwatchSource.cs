namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Grouping of differenct color collection
/// </summary>
public interface IColorSwatchSource
{
	/// <summary>
	/// Swatches grouped as custom, page, recent and standard colours.
	/// </summary>
	ICustomColorCollection CustomColors { get; }
	IThemeColorCollection PageColors { get; }
	IRecentColorCollection RecentColors { get; }
	IStandardColorCollection StandardColors { get; }
}
