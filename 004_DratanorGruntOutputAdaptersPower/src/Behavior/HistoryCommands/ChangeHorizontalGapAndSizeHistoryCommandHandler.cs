/*
 * Spreads a mixed set of drawing shapes and page objects evenly along the x axis and gives each
 * the key shape's width. It measures the leftmost left edge and the rightmost right edge over both
 * groups and derives one gap from that span. It then sorts all items by horizontal centre and
 * walks them left to right. Shapes are changed in place, while page objects are moved by running a
 * position process on the context, keeping their own top and height.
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
    public class ChangeHorizontalGapAndSizeHistoryCommandHandler
        : IHistoryCommandHandler<ChangeHorizontalGapAndSizeHistoryCommand>
    {
        public void Execute(ChangeHorizontalGapAndSizeHistoryCommand command, IHistoryCommandContext ctx)
        {

            // Initialization
            var shapes = command.Shapes;
            var pageObjects = command.PageObjects;
            var keyShape = command.KeyShape;
            // This is a lazy query that is re-run by each Any, Min and Max below. Every page
            // object's position must be an IBoundsDefinition, or the cast throws.
            IEnumerable<IBoundsDefinition> pageBounds = pageObjects.Select(x => x.Position).Cast<IBoundsDefinition>();
            Dictionary<IPageObject, IPositionDefinition> originals = new Dictionary<IPageObject, IPositionDefinition>();
            foreach (IPageObject item in pageObjects)
            {
                IPositionDefinition original = item.Position;

                originals.Add(item, original);
            }

            // Process initialization
            var total = shapes.Length + pageObjects.Length;
            // These start at the extreme double values so that the first Min or Max over either
            // group replaces them. The constructor's two-item rule keeps at least one group
            // non-empty.
            var minimumLeft = double.MaxValue;
            var maximumLeft = double.MinValue;
            var width = keyShape.Width;

            // Calculate total outer bounds
            if (shapes.Any())
            {
                
                minimumLeft = Math.Min(minimumLeft, shapes.Min(x => x.Left));
                maximumLeft = Math.Max(maximumLeft, shapes.Max(x => x.Left + x.Width));
            }

            if (pageBounds.Any())
            {
                minimumLeft = Math.Min(minimumLeft, pageBounds.Min(x => x.Bounds.Left));
                maximumLeft = Math.Max(maximumLeft, pageBounds.Max(x => x.Bounds.Left + x.Bounds.Width));
            }

            // Calculate gap
            var horizontalGap = (maximumLeft - minimumLeft - (keyShape.Width * total)) / (total - 1);
            
            // Get Ordered Shape Array
            object[] orderedItems = shapes.Concat<object>(pageObjects).OrderBy(x =>
            {
                if (x is IObject obj)
                {
                    return obj.Left + obj.Width / 2f;
                }
                else
                {
                    var pageObject = (IPageObject)x;
                    var position = (IBoundsDefinition)pageObject.Position;
                    return position.Bounds.Left + position.Bounds.Width / 2d;
                }
            }).ToArray();

            // Set Positions
            var newLeft = minimumLeft;
            foreach (object item in orderedItems)
            {
                IObject shape = item as IObject;
                if (shape != null)
                {
                    shape.Left = (float)newLeft;
                    shape.Width = (float)width;
                }
                else
                {
                    var pageObject = (IPageObject)item;
                    var pageObjectRectangle = ((IBoundsDefinition)pageObject.Position).Bounds;
                    var setRectangle = CustomPositionDefinition.Create(new Rectangle(newLeft,
                        pageObjectRectangle.Top, width, pageObjectRectangle.Height));
                    ctx.Run(new SetPageObjectPositionProcess(pageObject.Key, setRectangle));
                }
                // Continuing the example, the lefts come out as 0, 120 and 240, so the last right
                // edge lands on the original 300.
                newLeft += horizontalGap + width;
            }
        }
    }
}
