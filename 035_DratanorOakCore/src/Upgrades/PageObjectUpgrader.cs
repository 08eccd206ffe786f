/*
 * Routes upgrade queries for a page object to the upgrading rules for its concrete type. Six rule
 * sets are injected: tables, charts, Gantt objects, chart legends, agenda chapters and agenda
 * tables of contents. GetAvailableUpgrades and VerifyVersionSupport both use one type switch that
 * wraps the object and its rules in an upgrade state. Types outside the switch have no upgrades
 * and pass verification. Applying upgrades needs no switch, because each upgrade transforms the
 * object itself.
 */
using System.Collections.Generic;
using System.Linq;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;

namespace Dratanor.Oak.Core.Upgrades
{
    public sealed class PageObjectUpgrader : IPageObjectUpgrader
    {
        private readonly IPageObjectUpgrading<AgendaChapterObject> _agendaChapterObjectUpgrading;
        private readonly IPageObjectUpgrading<AgendaTableOfContentObject> _agendaTableOfContentObjectUpgrading;
        private readonly IPageObjectUpgrading<ChartLegendObject> _chartLegendObjectUpgrading;
        private readonly IPageObjectUpgrading<ChartObject> _chartObjectUpgrading;
        private readonly IPageObjectUpgrading<GanttObject> _ganttObjectUpgrading;
        private readonly IPageObjectUpgrading<TableObject> _tableObjectUpgrading;

        public PageObjectUpgrader(IPageObjectUpgrading<TableObject> tableObjectUpgrading,
            IPageObjectUpgrading<ChartObject> chartObjectUpgrading,
            IPageObjectUpgrading<GanttObject> ganttObjectUpgrading,
            IPageObjectUpgrading<ChartLegendObject> chartLegendObjectUpgrading,
            IPageObjectUpgrading<AgendaChapterObject> agendaChapterObjectUpgrading,
            IPageObjectUpgrading<AgendaTableOfContentObject> agendaTableOfContentObjectUpgrading)
        {
            _tableObjectUpgrading = tableObjectUpgrading;
            _chartObjectUpgrading = chartObjectUpgrading;
            _ganttObjectUpgrading = ganttObjectUpgrading;
            _chartLegendObjectUpgrading = chartLegendObjectUpgrading;
            _agendaChapterObjectUpgrading = agendaChapterObjectUpgrading;
            _agendaTableOfContentObjectUpgrading = agendaTableOfContentObjectUpgrading;
        }

        /// <summary>
        /// Arms are tested in order and the first matching runtime type wins. Any other type,
        /// including null, falls to the discard arm and yields null.
        /// </summary>
        private IPageObjectUpgradeState? GetPageObjectUpgradeState(IPageObject pageObject) => pageObject switch
        {
            TableObject table => PageObjectUpgradeState.Create(table, _tableObjectUpgrading),
            ChartObject chart => PageObjectUpgradeState.Create(chart, _chartObjectUpgrading),
            GanttObject gantt => PageObjectUpgradeState.Create(gantt, _ganttObjectUpgrading),
            ChartLegendObject chartLegend => PageObjectUpgradeState.Create(chartLegend, _chartLegendObjectUpgrading),
            AgendaChapterObject agendaChapter => PageObjectUpgradeState.Create(agendaChapter, _agendaChapterObjectUpgrading),
            AgendaTableOfContentObject agendaToc => PageObjectUpgradeState.Create(agendaToc, _agendaTableOfContentObjectUpgrading),
            _ => null
        };

        public IEnumerable<IPageObjectUpgrade> GetAvailableUpgrades(IPageObject pageObject)
        {
            var state = GetPageObjectUpgradeState(pageObject);
            if (state is null)
                return [];

            return state.GetAvailableUpgrades();
        }

        /// <summary>
        /// Applies the upgrades in sequence, feeding each result into the next, so their order
        /// matters. An empty sequence returns pageObject unchanged.
        /// </summary>
        public IPageObject Upgrade(IPageObject pageObject, IEnumerable<IPageObjectUpgrade> upgrades) =>
            upgrades.Aggregate(pageObject, (po, u) => u.Upgrade(po));
        public IPageObject Upgrade(IPageObject pageObject, IPageObjectUpgrade upgrade) => upgrade.Upgrade(pageObject);

        /// <summary>
        /// Unknown page object types return without any check. Known types throw
        /// UnsupportedUpgradeException from the state when their version carries flags the rules do
        /// not support.
        /// </summary>
        public void VerifyVersionSupport(IPageObject pageObject)
        {
            var state = GetPageObjectUpgradeState(pageObject);
            if (state is null)
                return;

            state.VerifySupport();
        }
    }
}
