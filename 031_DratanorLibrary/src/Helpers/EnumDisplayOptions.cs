namespace Dratanor.Library.Helpers;
/// <summary>Options for retrieving the list of enumerated contants.</summary>
public enum EnumDisplayOptions
{
	/// <summary>Includes all contants.</summary>
	IncludeAll,
	/// <summary>Skips contants marked as obsolete.</summary>
	SkipObsolete
}
