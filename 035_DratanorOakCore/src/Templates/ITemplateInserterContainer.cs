/*
 * Inserts one or several templates asynchronously, choosing whether to break the template
 * connection and which formatting to apply.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateInserterContainer
{
	Task Insert(FunctionalList<ITemplate> templates, bool breakTemplateConnection,
		TemplateInsertFormatting formatting);

	Task Insert(ITemplate template, bool breakTemplateConnection,
		TemplateInsertFormatting formatting);

	/// <summary>
	/// Only this overload takes a cancellation token.
	/// </summary>
	Task Insert(ITemplate template, bool breakTemplateConnection,
		TemplateInsertFormatting formatting, CancellationToken cancellationToken);
}
