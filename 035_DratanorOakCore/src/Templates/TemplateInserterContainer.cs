/*
 * Routes template insertion to the first inserter whose CanInsert accepts the template, and throws
 * NotSupportedException when none does. Batch insertion awaits each template in turn in reverse
 * order and permits placement only when the list holds exactly one template, while single-template
 * calls always permit it. The token is checked before an inserter is chosen and is passed on
 * through the interface's cancellable overload.
 */
using Dratanor.Foundation;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateInserter
{
    bool CanInsert(ITemplate template);

    Task Insert(ITemplate template, bool allowPlacement, bool breakTemplateConnection, TemplateInsertFormatting formatting);

    /// <summary>
    /// This default overload only checks the token before delegating, so an implementer that
    /// doesn't override it ignores cancellation once insertion has begun.
    /// </summary>
    Task Insert(ITemplate template, bool allowPlacement, bool breakTemplateConnection,
        TemplateInsertFormatting formatting, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        return Insert(template, allowPlacement, breakTemplateConnection, formatting);
    }
}

public sealed class TemplateInserterContainer(IEnumerable<ITemplateInserter> inserters) : ITemplateInserterContainer
{
    private readonly IEnumerable<ITemplateInserter> _inserters = inserters;

    private Task InsertCore(ITemplate template, bool allowPlacement, bool breakTemplateConnection, TemplateInsertFormatting formatting, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var inserter = _inserters
            .Where(x => x.CanInsert(template))
            .FirstOrDefault();

        if (inserter is null)
        {
            throw new NotSupportedException($"Cannot insert template: {template}");
        }
        
        return inserter.Insert(template, allowPlacement, breakTemplateConnection, formatting, cancellationToken);
    }

    public async Task Insert(FunctionalList<ITemplate> templates, bool breakTemplateConnection,
        TemplateInsertFormatting formatting)
    {
        // For example, three templates give allowPlacement false for every insert, while a single
        // template gives true.
        var allowPlacement = templates.Length == 1;
        // Each insert finishes before the next starts, beginning with the last template in the
        // list.
        foreach (var template in templates.Reverse())
        {
            await InsertCore(template, allowPlacement, breakTemplateConnection, formatting);
        }
    }

    public Task Insert(ITemplate template, bool breakTemplateConnection, TemplateInsertFormatting formatting) =>
        InsertCore(template, allowPlacement: true, breakTemplateConnection, formatting);

    public Task Insert(
        ITemplate template,
        bool breakTemplateConnection,
        TemplateInsertFormatting formatting,
        CancellationToken cancellationToken) =>
        InsertCore(template, allowPlacement: true, breakTemplateConnection, formatting, cancellationToken);
}
