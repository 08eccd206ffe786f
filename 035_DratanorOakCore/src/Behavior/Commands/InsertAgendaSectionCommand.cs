using Dratanor.Analytics;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.Behavior.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.Behavior.Commands
{
    /// <summary>
    /// Inserts an agenda section on the active page; the window's command container enables it.
    /// </summary>
    public sealed class InsertAgendaSectionCommand
    {
    }

    /// <summary>
    /// Starts a new agenda on the active page (the agenda menu's "Restart from 1"): the page gets a
    /// master section of its own, so the chapters from there on are numbered from 1. The new master
    /// copies the one in force on the page, so only the numbering restarts; before any agenda it is
    /// the standard design a new agenda slide gets.
    /// </summary>
    [VisualizeProgress]
    [HasActivePage]
    public sealed class InsertAgendaSectionCommandHandler : ICommandHandler<InsertAgendaSectionCommand, ICommandContext>
    {
        private readonly IResultInspector _resultInspector;
        private readonly IWindow _window;

        public InsertAgendaSectionCommandHandler(IWindow window, IResultInspector resultInspector)
        {
            _window = window ?? throw new System.ArgumentNullException(nameof(window));
            _resultInspector = resultInspector ?? throw new System.ArgumentNullException(nameof(resultInspector));
        }

        public void Execute(InsertAgendaSectionCommand command, ICommandContext ctx)
        {
            if (_window.ActivePageKey is not PageKey pageKey)
            {
                return;
            }

            // The master in force is the last one a page up to the active one names, as the
            // agendas are built.
            var project = _resultInspector.GetProject();
            var masterKey = AgendaStructurResultGenerator.InitialAgendaMasterResourceKey;
            foreach (var page in project.Document.Pages)
            {
                masterKey = page.AgendaMasterSection ?? masterKey;
                if (page.Key == pageKey)
                {
                    break;
                }
            }

            var key = ResourceItemKey.CreateUnique();
            var current = project.Resources.FindItem<AgendaMasterResource>(masterKey);
            var master = current.HasValue
                ? new AgendaMasterResource(key, current.Value.Structure, current.Value.Design, current.Value.Style)
                : AgendaMasterResource.Create(key, new VerticalListAgendaDesign());

            ctx.Run(new InsertAgendaSectionProcess(pageKey, master));
        }
    }
}
