/*
 * Formatting choice on insert: keep the source formatting or use the destination theme.
 */
namespace Dratanor.Oak.Core.Templates;

public enum TemplateInsertFormatting
{
	KeepSourceFormatting,
	UseDestinationTheme
}
