/*
 * Holds the outputs of processing one agenda page object: the source object, its page settings,
 * modifiers, structure result, syntax package result and warnings. It exposes them through the
 * page-object, modifiable and renderable result interfaces. The page-object members
 * ModifiablePageObject, PageObject and Position all forward to the same agenda object.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes;

public sealed class AgendaPageObjectResult : IPageObjectResult, IDataEquatable<IPageObjectResult>, IModifiablePageObjectResult, IRenderablePageObjectResult
{
    public AgendaPageObjectResult(IAgendaPageObject agendaObject, PageSettings pageSettings, ModifierCollection modifiers, IAgendaStructureResult structureResult, ISyntaxPackageResult package, ImmutableList<IPageObjectNotification> warnings)
    {
        AgendaObject = agendaObject;
        PageSettings = pageSettings;
        Modifiers = modifiers;
        StructureResult = structureResult;
        Package = package;
        Warnings = warnings;
    }

    public IAgendaPageObject AgendaObject { get; }

    public IModifiablePageObject ModifiablePageObject => AgendaObject;

    public ModifierCollection Modifiers { get; }

    public ISyntaxPackageResult Package { get; }

    public IPageObject PageObject => AgendaObject;

    public PageSettings PageSettings { get; }

    public IPositionDefinition Position => AgendaObject.Position;

    public IAgendaStructureResult StructureResult { get; }

    public ImmutableList<IPageObjectNotification> Warnings { get; }

    /// <summary>
    /// Returns true only when other is this same instance. Two separate results built from
    /// identical inputs still compare unequal, so every new result counts as changed.
    /// </summary>
    public bool IsDataEqual(IPageObjectResult? other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other is not AgendaPageObjectResult)
        {
            return false;
        }

        return ReferenceEquals(this, other);
    }
}
