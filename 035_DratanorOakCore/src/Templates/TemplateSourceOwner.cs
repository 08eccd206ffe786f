/*
 * Tells whether a template source belongs to the system or a user.
 */
namespace Dratanor.Oak.Core.Templates;

public enum TemplateSourceOwner
{
	System = 0,
	User = 1
}
