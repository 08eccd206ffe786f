/*
 * Permission flags: Read is 1, Write is 2, and Full is their union, 3.
 */
namespace Dratanor.Oak.Core.Templates;

[Flags]
public enum TemplateSourcePermission
{
	None = 0,
	Read = 1 << 0,
	Write = 1 << 1,
	Full = Read | Write
}
