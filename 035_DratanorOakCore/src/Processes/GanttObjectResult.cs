/*
 * Bundles a Gantt object with its page settings, modifiers, syntax package and warnings so it can
 * serve as both a modifiable and a renderable page-object result. The page object, modifiable page
 * object and position views all forward to the same Gantt object.
 */
using System;
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes;

public sealed class GanttObjectResult : IModifiablePageObjectResult, IRenderablePageObjectResult
{
    public GanttObjectResult(GanttObject ganttObject, PageSettings pageSettings,
        ModifierCollection modifiers, ISyntaxPackageResult package, ImmutableList<IPageObjectNotification> warnings)
    {
        // The Gantt object, package and warnings must be non-null; page settings and modifiers are
        // stored without a null check.
        GanttObject = ganttObject ?? throw new ArgumentNullException(nameof(ganttObject));
        PageSettings = pageSettings;
        Modifiers = modifiers;
        Package = package ?? throw new ArgumentNullException(nameof(package));
        Warnings = warnings ?? throw new ArgumentNullException(nameof(warnings));
    }

    public GanttObject GanttObject { get; }
    public IModifiablePageObject ModifiablePageObject => GanttObject;
    public ModifierCollection Modifiers { get; }
    public ISyntaxPackageResult Package { get; }
    public IPageObject PageObject => GanttObject;
    public PageSettings PageSettings { get; }
    public IPositionDefinition Position => GanttObject.Position;
    public ImmutableList<IPageObjectNotification> Warnings { get; }

    /// <summary>
    /// Equality is by identity alone: another GanttObjectResult holding identical data still
    /// compares unequal.
    /// </summary>
    public bool IsDataEqual(IPageObjectResult? other)
    {
        if (ReferenceEquals(this, other)) return true;
        if (other is not GanttObjectResult) return false;
        return ReferenceEquals(this, other);
    }
}
