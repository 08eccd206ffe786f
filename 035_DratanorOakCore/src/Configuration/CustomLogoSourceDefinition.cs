/*
 * Immutable, deletable logo source entry for a user-supplied path, which also serves as its
 * caption. Two entries are the same only when both are of this type and their paths are equal by
 * case-sensitive ordinal comparison; toggling returns a new copy.
 */
namespace Dratanor.Oak.Core.Configuration;

public class CustomLogoSourceDefinition : ILogoSourceDefinition
{
	private CustomLogoSourceDefinition(string path, bool isEnabled)
	{
		this.Path = path;
		this.IsEnabled = isEnabled;
	}

	public static CustomLogoSourceDefinition Create(string path, bool isEnabled) => new(path, isEnabled);

	public bool CanDelete => true;

	public string Caption => this.Path;

	public bool IsEnabled { get; }

	public string Path { get; }

	public bool IsSame(ILogoSourceDefinition other) => other is CustomLogoSourceDefinition same && this.Path.Equals(same.Path);

	public ILogoSourceDefinition WithIsEnabled(bool enabled) => new CustomLogoSourceDefinition(this.Path, enabled);
}
