/*
 * Answers whether a page object can be upgraded, and upgrades it, measured against current
 * versions for table, chart, Gantt and chart legend objects. Those versions are built once in the
 * constructor from each type's CurrentVersion, with RenderSvg set to true when the "RenderSvg"
 * configuration flag is on. The flag is not read again later. Both the one-time check and the
 * observable look up the page object's result through the result inspector and report false when
 * that result is null.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Migration;
using Dratanor.Oak.Core.Modules;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.Core.Services
{
    public class PageObjectMigrationInspector : IPageObjectMigrationInspector
    {
        private readonly PageObjectMigrationModule.CurrentPageObjectVersion _currentPageObjectVersion;
        private readonly IResultInspector _resultInspector;

        public PageObjectMigrationInspector(IResultInspector resultInspector, IConfiguration configuration)
        {
            _resultInspector = resultInspector;
            _currentPageObjectVersion = GenerateCurrentVersion(configuration.IsEnabled("RenderSvg"));
        }

        public PageObjectMigrationModule.CurrentPageObjectVersion CurrentPageObjectVersion => _currentPageObjectVersion;

        private static PageObjectMigrationModule.CurrentPageObjectVersion GenerateCurrentVersion(bool renderSvg)
        {
            // With the flag off, each type's CurrentVersion is used unchanged, RenderSvg included.
            var tableObjectVersion = renderSvg ? TableObject.CurrentVersion with { RenderSvg = true } : TableObject.CurrentVersion;
            var chartObjectVersion = renderSvg ? ChartObject.CurrentVersion with { RenderSvg = true } : ChartObject.CurrentVersion;
            var ganttObjectVersion = renderSvg ? GanttObject.CurrentVersion with { RenderSvg = true } : GanttObject.CurrentVersion;
            var chartLegendObjectVersion = renderSvg ? ChartLegendObject.CurrentVersion with { RenderSvg = true } : ChartLegendObject.CurrentVersion;

            return new PageObjectMigrationModule.CurrentPageObjectVersion(tableObjectVersion,
                chartObjectVersion,
                ganttObjectVersion,
                chartLegendObjectVersion);
        }

        public bool IsUpgradable(PageObjectKey pageObjectKey) =>
            _resultInspector
                .FindPageObjectResult(pageObjectKey)
                .Pipe(x => x != null && PageObjectMigrationModule.IsPageObjectUpgradable(x.PageObject, _currentPageObjectVersion));

        public IPageObject MakeUpToDate(IPageObject pageObject) => PageObjectMigrationModule.UpgradePageObject(pageObject, CurrentPageObjectVersion);

        /// <summary>
        /// Emits a fresh answer each time the observed result changes, including false for each
        /// null result.
        /// </summary>
        public IObservable<bool> ObserveIsUpgradable(PageObjectKey pageObjectKey) =>
            _resultInspector
                .ObservePageObjectResult(pageObjectKey)
                .Select(x => x != null && PageObjectMigrationModule.IsPageObjectUpgradable(x.PageObject, _currentPageObjectVersion));
    }
}
