/*
 * Removes one filter from a tag's exclude side, as a tag-to-tag step that ChangeTagProcess can
 * run.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using System;

namespace Dratanor.Oak.Core.Processes.TagProcesses;

public sealed class RemoveFilterFromTagExcludeProcess : IProcess<Tag, Tag>
{
    public RemoveFilterFromTagExcludeProcess(IFilter filter)
    {
        Filter = filter ?? throw new ArgumentNullException(nameof(filter));
    }

    public IFilter Filter { get; }

    /// <summary>
    /// The single filter is wrapped in a one-element collection to suit RemoveFromExclude.
    /// </summary>
    public Tag Resolve(Tag input) => input.RemoveFromExclude([Filter]);
}
