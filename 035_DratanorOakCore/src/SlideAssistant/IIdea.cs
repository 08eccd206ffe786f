/*
 * Describes an idea by its id, title, explanation and importance level.
 */
namespace Dratanor.Oak.Core.SlideAssistant;

public interface IIdea
{
    string Explanation { get; }
    Guid Id { get; }
    ImportanceLevel Importance { get; }
    string Title { get; }
}
