/*
 * Stacks a mixed set of drawing shapes and page objects evenly down the y axis and gives each the
 * key shape's height. The topmost top edge and the lowest bottom edge over both groups give the
 * span, from which one gap is derived. Items are then sorted by vertical centre and placed from
 * top to bottom. Shapes are changed in place, while page objects get a new rectangle through a
 * position process run on the context, keeping their left and width.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Process;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.HistoryCommands
{
    public class ChangeVerticalGapAndSizeHistoryCommandHandler
        : IHistoryCommandHandler<ChangeVerticalGapAndSizeHistoryCommand>
    {
        public void Execute(ChangeVerticalGapAndSizeHistoryCommand command, IHistoryCommandContext ctx)
        {

            // Initialization
            var shapes = command.Shapes;
            var pageObjects = command.PageObjects;
            var keyShape = command.KeyShape;
            // This query is re-evaluated by each Any, Min and Max below. A page object whose
            // position is not an IBoundsDefinition makes the cast throw.
            IEnumerable<IBoundsDefinition> pageBounds = pageObjects.Select(x => x.Position).Cast<IBoundsDefinition>();

            // Process initialization
            var total = shapes.Length + pageObjects.Length;
            // These are seeded with the extreme double values, so whichever group is non-empty
            // supplies the real bounds.
            var minimumTop = double.MaxValue;
            var maximumTop = double.MinValue;
            var height = keyShape.Height;

            // Calculate total outer bounds
            if (shapes.Any())
            {
                minimumTop = Math.Min(minimumTop, shapes.Min(x => x.Top));
                maximumTop = Math.Max(maximumTop, shapes.Max(x => x.Top + x.Height));
            }

            if (pageBounds.Any())
            {
                minimumTop = Math.Min(minimumTop, pageBounds.Min(x => x.Bounds.Top));
                maximumTop = Math.Max(maximumTop, pageBounds.Max(x => x.Bounds.Top + x.Bounds.Height));
            }

            // Calculate gap
            var verticalGap = (maximumTop - minimumTop - (keyShape.Height * total)) / (total - 1);

            // Get Ordered Shape Array
            object[] orderedItems = shapes.Concat<object>(pageObjects).OrderBy(x =>
            {
                if (x is IObject obj)
                {
                    return obj.Top + obj.Height / 2f;
                }
                else
                {
                    var pageObject = (IPageObject)x;
                    var position = (IBoundsDefinition)pageObject.Position;
                    return position.Bounds.Top + position.Bounds.Height / 2d;
                }
            }).ToArray();

            // Set Positions
            var newTop = minimumTop;
            foreach (object item in orderedItems)
            {
                IObject shape = item as IObject;
                if (shape != null)
                {
                    shape.Top = (float)newTop;
                    shape.Height = (float)height;
                }
                else
                {
                    var pageObject = (IPageObject)item;
                    var pageObjectRectangle = ((IBoundsDefinition)pageObject.Position).Bounds;
                    var setRectangle = CustomPositionDefinition.Create(new Rectangle(pageObjectRectangle.Left,
                        newTop, pageObjectRectangle.Width, height));
                    ctx.Run(new SetPageObjectPositionProcess(pageObject.Key, setRectangle));
                }
                newTop += verticalGap + height;
            }


        }
    }
}
