/*
 * Comparable reference to a template, giving its key, its source and its template type.
 */
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

public interface ITemplatePointer : IComparable<ITemplatePointer>
{
    ITemplateKey Key { get; }
    ITemplateSource Source { get; }
    TemplateType TemplateType { get; }
}
