using System.Linq;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.UI.Services;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Toggle for the gridlines of an axis. Gridlines are shown and hidden through their line
    /// thickness, as the value axis editor does: showing gives them the thinnest line, hiding sets
    /// the thickness to 0. The category axis's gridlines share its direction.
    /// </summary>
    public sealed class AxisGridLinesToggleVM : FloaterToggleVM<IModifiablePageObjectResult>, IInjectableViewModel, IViewable
    {
        private const double c_minimumLineThickness = 0.25;

        private readonly IStatefulCommandHandlerContainer _commands;
        private AxisType _axisType;
        private IStaticCustomizationTarget _gridlineTarget;
        private PlotDefinitionKey? _plotDefinitionKey;

        public AxisGridLinesToggleVM(IResultInspector resultInspector, IStatefulCommandHandlerContainer commands)
            : base(resultInspector)
        {
            _commands = commands;

            TooltipDisabled = "Add gridlines";
            TooltipEnabled = "Remove gridlines";
        }

        public enum AxisType
        {
            Category,
            Value
        }

        protected override void ExecuteDisabled() => SetThickness(0.0);

        protected override void ExecuteEnabled() => SetThickness(c_minimumLineThickness);

        /// <summary>
        /// The target names the toolbox's element; the gridlines are found from the axis type.
        /// </summary>
        public void Set(PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, AxisType axisType)
        {
            _plotDefinitionKey = plotDefinitionKey;
            _axisType = axisType;
            _gridlineTarget = axisType == AxisType.Value ? new ValueAxisGridlinesCustomizationTarget() : null;
            Set(pageObjectKey);
        }

        /// <summary>
        /// On while one of the axis's gridlines is drawn with a line. The category gridlines' target
        /// is taken from the category axis found in the package.
        /// </summary>
        protected override bool? UpdateState(IModifiablePageObjectResult pageObjectResult)
        {
            var package = pageObjectResult.Package;
            if (_axisType == AxisType.Category)
            {
                var direction = package.FindBySelector(new AnnotationTypeSelector<CategoryAxisAnnotation>())
                    .Select(x => x.Current.Annotation)
                    .OfType<CategoryAxisAnnotation>()
                    .Select(x => (ChartDirection?)x.ChartDirection)
                    .FirstOrDefault();
                if (direction == null)
                {
                    return false;
                }

                _gridlineTarget = new GridlineForDirectionCustomizationTarget(direction.Value);
            }

            return package.FindBySelector(_gridlineTarget.GetSelector())
                .Any(x => package.ResolveValue<double, LineThicknessProperty>(x) > 0);
        }

        private void SetThickness(double thickness)
        {
            // Nothing is sent before Set has given the plot and a result has named the gridlines.
            if (_plotDefinitionKey == null || _gridlineTarget == null)
            {
                return;
            }

            _commands.Bake(new SetSeriesLineThicknessCommand(thickness, _gridlineTarget, _plotDefinitionKey.Value)).Execute();
        }
    }
}
