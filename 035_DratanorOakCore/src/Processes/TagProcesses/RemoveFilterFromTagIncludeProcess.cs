/*
 * Removes one filter from a tag's include side, as a tag-to-tag step that ChangeTagProcess can
 * run.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using System;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class RemoveFilterFromTagIncludeProcess : IProcess<Tag, Tag>
{
    private readonly IFilter _filter;

    public RemoveFilterFromTagIncludeProcess(IFilter filter)
    {
        _filter = filter ?? throw new ArgumentNullException(nameof(filter));
    }

    /// <summary>
    /// The single filter is wrapped in a one-element collection to suit RemoveFromInclude.
    /// </summary>
    public Tag Resolve(Tag input) => input.RemoveFromInclude([_filter]);
}
