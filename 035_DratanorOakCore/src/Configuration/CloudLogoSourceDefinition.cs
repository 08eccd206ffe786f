/*
 * Immutable logo source entry for the built-in cloud source, which can't be deleted. IsSame
 * matches any instance of this type, and WithIsEnabled returns a new copy instead of changing this
 * one.
 */
namespace Dratanor.Oak.Core.Configuration;

public class CloudLogoSourceDefinition : ILogoSourceDefinition
{
	private CloudLogoSourceDefinition(bool isEnabled)
	{
		this.IsEnabled = isEnabled;
	}

	public static CloudLogoSourceDefinition Create(bool isEnabled) => new(isEnabled);

	public bool CanDelete => false;

	public string Caption => "Cloud";

	public bool IsEnabled { get; }

	public bool IsSame(ILogoSourceDefinition other) => other is CloudLogoSourceDefinition;

	public ILogoSourceDefinition WithIsEnabled(bool enabled) => new CloudLogoSourceDefinition(enabled);
}
