/*
 * Pairs a TemplateRenamed observable of Unit with a method that notifies a rename.
 */
using System.Reactive;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplateEventsContainer
{
    IObservable<Unit> TemplateRenamed { get; }
    void NotifyTemplateRenamed();
}
