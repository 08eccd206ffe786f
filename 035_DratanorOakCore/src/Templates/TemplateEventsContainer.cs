/*
 * Publishes a payload-free event on each NotifyTemplateRenamed call; subscribers only receive
 * notifications raised after they subscribe.
 */
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Dratanor.Oak.Core.Templates;

public class TemplateEventsContainer : ITemplateEventsContainer
{
    private readonly Subject<Unit> _templateRenamedSubject = new();

    public IObservable<Unit> TemplateRenamed => _templateRenamedSubject.AsObservable();

    public void NotifyTemplateRenamed() => _templateRenamedSubject.OnNext(Unit.Default);
}
