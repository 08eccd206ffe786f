namespace Dratanor.Oak.UI.Commands
{
    /// <summary>
    /// Request to start one of the ribbon's insert and data functionalities; the ribbon buttons
    /// that start a chart, Gantt chart, visual grid, agenda, template or the data connections bake
    /// one each.
    /// </summary>
    public sealed class StartRibbonFunctionalityCommand
    {
        public StartRibbonFunctionalityCommand(RibbonFunctionalities functionality)
        {
            Functionality = functionality;
        }

        public RibbonFunctionalities Functionality { get; }

        public enum RibbonFunctionalities
        {
            Chart,
            Gantt,
            VisualGrid,
            CreateAgendaObject,
            Template,
            ConnectionsManager
        }
    }
}
