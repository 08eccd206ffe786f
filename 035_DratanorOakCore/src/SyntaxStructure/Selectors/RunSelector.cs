/*
 * Matches the node that renders one given inline run, comparing it by equality with the single
 * inline in the run annotation's resolved data. A text character defers to its parent, so the
 * characters of that run match too.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Dratanor.Data.Infrastructure;
using System;
using SyntaxStructure.Annotations;

public sealed class RunSelector : ISyntaxNodeSelector
{
    readonly IInline _run;

    public RunSelector(IInline run)
        => _run = run ?? throw new ArgumentNullException(nameof(run));

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver) => path.Current.Annotation switch
    {
        IRunAnnotation runAnnotation => runAnnotation.DataPointer.GetData(ambientContext) is { } data && data.IsSingleInline(out var inline) && inline == _run,
        TextCharacterAnnotation => path.Parent is not null && Accepts(path.Parent, ambientContext, propertyResolver),
        _ => false
    };
}
