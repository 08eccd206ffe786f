/*
 * Drives a toolbar toggle for the borders of a Gantt chart's date axis. Set records the page
 * object key that both execute methods need. ExecuteDisabled sends a border thickness of 0 and
 * ExecuteEnabled sends 0.75, each as a SetGanttBorderThicknessCommand aimed at the axis
 * customization target, baked through the command container and run at once. UpdateState reads the
 * thickness back from the first date axis annotation to report the state.
 */
using Dratanor.Library.Extensions;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.UI.Services;
using System.Linq;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    public sealed class GanttAxisBordersToggleVM
        : FloaterToggleVM<GanttObjectResult>, IInjectableViewModel, IViewable
    {
        private readonly IStatefulCommandHandlerContainer _commands;

        public GanttAxisBordersToggleVM(
            IResultInspector resultInspector,
            IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _commands = commands;

            this.TooltipDisabled = "Show borders";
            this.TooltipEnabled = "Hide borders";
        }

        protected override void ExecuteDisabled()
        {
            // Until Set has supplied a key there is no page object to target, so the command is
            // skipped.
            if (!_pageObjectKey.HasValue)
                return;

            _commands
                .Bake(new SetGanttBorderThicknessCommand(Thickness: 0,
                     new GanttAxisCustomizationTarget(), _pageObjectKey.Value))
                .Execute();                
        }

        protected override void ExecuteEnabled()
        {
            if (!_pageObjectKey.HasValue)
                return;

            _commands
                .Bake(new SetGanttBorderThicknessCommand(Thickness: 0.75,
                     new GanttAxisCustomizationTarget(), _pageObjectKey.Value))
                .Execute();
        }

        public void Set(PageObjectKey pageObjectKey)
        {
            // Kept in this field because both execute methods read the key only from here.
            _pageObjectKey = pageObjectKey;
            base.Set(pageObjectKey);
        }

        private PageObjectKey? _pageObjectKey;

        protected override bool? UpdateState(GanttObjectResult pageObjectResult)
        {
            AnnotationTypeSelector<DateAxisAnnotation> selector = new AnnotationTypeSelector<DateAxisAnnotation>();
            var dateAxis = pageObjectResult.Package.FindBySelector(selector).FirstOrDefault();
            // A chart with no date axis annotation yields null rather than true or false.
            if (dateAxis == null) return null;

            // Any thickness not close to 0 counts as shown: a thickness of 0.75 gives true, and 0
            // gives false.
            return !pageObjectResult.Package.ResolveValue<double, BorderThicknessProperty>(dateAxis).IsCloseTo(0);
        }
    }
}
