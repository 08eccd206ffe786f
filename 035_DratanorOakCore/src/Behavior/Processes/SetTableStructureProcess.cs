/*
 * Sets the structure of one table in a project: Resolve gives VisitPageObject a TableObject
 * visitor that swaps in the new structure for the table whose key matches and returns other tables
 * unchanged.
 */
#region Using Directives

using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;

#endregion

namespace Dratanor.Oak.Core.Behavior.Processes;

/// <summary/>
public class SetTableStructureProcess : IProcess<Project, Project>
{
    private readonly PageObjectKey _pageObjectKey;

    /// <summary/>
    public SetTableStructureProcess(PageObjectKey pageObjectKey, ITableStructure structure)
    {
        _pageObjectKey = pageObjectKey;
        // A null structure is rejected here, before any project is visited.
        Structure = structure ?? throw new ArgumentNullException(nameof(structure));
    }

    /// <summary/>
    public ITableStructure Structure { get; }

    /// <summary/>
    public Project Resolve(Project input) =>
        input.VisitPageObject<TableObject>(new ProjectVisitorModule.PageObjectVisitor<TableObject>(
            x => x.Key != _pageObjectKey ? x : x.WithStructure(Structure)));
}
