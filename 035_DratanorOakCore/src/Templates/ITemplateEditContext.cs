/*
 * Edit context that exposes a display name and an asynchronous Publish.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateEditContext
{
	string DisplayName { get; }
	Task Publish();
}
