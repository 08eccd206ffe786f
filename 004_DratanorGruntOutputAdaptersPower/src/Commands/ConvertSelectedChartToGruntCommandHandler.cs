/*
 * Replaces the one native chart selected on the active slide with a converted chart object.
 * Execute requires exactly one selection, an active slide, and a selected shape that is a chart or
 * a placeholder holding one. ConvertChart then asks the converter for a chart object and data
 * service, removes the native shape, and places the new object through a nested command. That
 * command's callback opens the data table editor for the placed object. Any exception during
 * conversion is rethrown wrapped as a user-viewable error.
 */
#region Using Directives

using System;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Data.DataServices;
using Dratanor.Foundation;
using Dratanor.Grunt.OutputAdapters.PowerPoint.ChartConverters;
using Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Interaction;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Commands;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI.Commands;
using Dratanor.PowerPoint.Augmentation;

#endregion

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public sealed class ConvertSelectedChartToGruntCommandHandler :
        ICommandHandler<ConvertSelectedChartToGruntCommand, ICommandContext>
    {
        #region Fields

        private readonly IChartConverter _chartConverter;
        private readonly IColorSwatchSourceFactory _colorFactory;
        private readonly IDocumentWindow _documentWindow;
        private readonly ISlideInterfaceModel _slideInterfaceModel;

        #endregion

        #region Constructors

        public ConvertSelectedChartToGruntCommandHandler(IChartConverter chartConverter,
                                                         ISlideInterfaceModel slideInterfaceModel,
                                                         IColorSwatchSourceFactory colorFactory,
                                                         IDocumentWindow documentWindow)
        {
            this._chartConverter = chartConverter;
            this._slideInterfaceModel = slideInterfaceModel;
            this._colorFactory = colorFactory;
            this._documentWindow = documentWindow;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Callback run by the placement command with the placed page object; it builds a command
        /// keyed by that object's key and executes it at once to open the data table editor.
        /// </summary>
        private void AfterPlacement(ICommandContext ctx, IPageObject chartObject, IColorSwatchSource colorSource)
        {
            ctx.Commands.Bake<ShowDataTableEditorCommand>(new ShowDataTableEditorCommand(chartObject.Key))
               .Execute();
        }

        /// <summary>
        /// Conversion happens first, so a converter failure throws before the native chart is
        /// removed from the slide.
        /// </summary>
        private void ConvertChart(IChart chart, ISlide slide, ICommandContext ctx)
        {
            var (chartObject, dataService) = _chartConverter.Convert(chart);
            RemoveNativeChart(chart, slide, ctx);
            InsertGruntChart(chartObject, dataService, ctx);
        }

        /// <summary>
        /// A shape counts as a chart either directly or when it is a placeholder whose contained
        /// object is a chart; anything else yields an empty Maybe.
        /// </summary>
        private Maybe<IChart> GetChart(IObject shape) =>
            shape is IChart c
                ? new Maybe<IChart>(c)
                : shape is IPlaceholder p && p.ContainedObject is IChart pc
                    ? new Maybe<IChart>(pc)
                    : Maybe<IChart>.Empty;

        private void InsertGruntChart(ChartObject chartObject, IDataService dataService, ICommandContext ctx)
        {
            var colorSource = this._colorFactory.Create();

            // The converter's data service goes to the placement command wrapped in a Maybe that
            // always has a value here, and the callback closes over the context.
            var command = new DirectPlacePageObjectCommand(
                chartObject,
                new Maybe<IDataService>(dataService),
                x => AfterPlacement(ctx, x, colorSource));

            ctx.Execute(command);
        }

        private void RemoveNativeChart(IChart chart, ISlide slide, ICommandContext ctx)
        {
            // The history step is ensured before the shape is removed, so the removal falls within
            // a history step.
            ctx.EnsureHistoryStep();
            slide.Shapes.Remove(chart);
        }

        public void Execute(ConvertSelectedChartToGruntCommand command, ICommandContext ctx)
        {
            var selections = this._slideInterfaceModel.Selections;

            // Zero or several selections end the command with no effect and no error.
            if (selections.Count != 1)
            {
                return;
            }

            var slide = this._documentWindow.ActiveSlide;

            if (slide == null)
            {
                return;
            }

            var selectedShape = selections.First().Shape;
            var chartMaybe = this.GetChart(selectedShape);

            if (!chartMaybe.HasValue)
            {
                return;
            }

            var chart = chartMaybe.Value;

            try
            {
                this.ConvertChart(chart, slide, ctx);
            }
            catch (Exception ex)
            {
                // Wrapping any failure from conversion, removal or placement in a
                // UserViewableException lets the error handler show its message; the original
                // exception is kept as the inner cause.
                throw new UserViewableException(
                    Guid.Parse("6360ec74-f34b-4d10-a105-38ed1ce23b4a"),
                    "Could not convert this chart",
                    "Chart conversionerror",
                    true,
                    ex);
            }
        }

        #endregion

        #region Properties

        #endregion
    }
}
