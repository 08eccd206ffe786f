/*
 * Stacks slide shapes and page objects edge to edge after a key shape, along the axis chosen by
 * Orientation. Execute wraps both kinds as IPositionShape. PrepareAccordingToOrientation orders
 * them and picks the start edge and the size accessors. CalculateNewPositions walks that order
 * with a running position. Page object moves are then applied through history processes, and only
 * after that are the shape coordinates written. The key shape itself is not moved.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior
{
    using System.Collections.Immutable;
    using Dratanor.Elements.Primitives;
    using Dratanor.Oak.Core.Behavior;
    using Dratanor.Oak.Core.DocumentModel;
    using Dratanor.Oak.Core.DocumentModel.Templating;
    using Dratanor.PowerPoint.Augmentation;

    using Library.Geometry;

    using Primitives;

    using Process;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Rectangle = Library.Geometry.Rectangle;

    /// <summary>
    /// Input for the handler; the values are stored as given, without null checks.
    /// </summary>
    public class StackShapesAndGruntObjectsHistoryCommand 
    {
        public StackShapesAndGruntObjectsHistoryCommand(
            ImmutableArray<IObject> shapes,
            ImmutableArray<IPageObject> pageObjects,
            IPositionShape keyShape,
            Orientation orientation)
        {
            this.Shapes = shapes;
            this.PageObjects = pageObjects;
            this.KeyShape = keyShape;
            this.Orientation = orientation;
        }

        public IPositionShape KeyShape { get; }

        public Orientation Orientation { get; }

        public ImmutableArray<IPageObject> PageObjects { get; }

        public ImmutableArray<IObject> Shapes { get; }
    }

    public class StackShapesAndGruntObjectsHistoryCommandHandler : IHistoryCommandHandler<StackShapesAndGruntObjectsHistoryCommand>
    {
        /// <summary>
        /// Gives each item the running position, then advances it by that item's extent, so the
        /// items end up touching with no gaps. Slide shape targets and page object definitions are
        /// returned separately because Execute applies them in different ways.
        /// </summary>
        private (List<(IPageObject Key, IPositionDefinition NewPosition)> PageObjects, List<(IObject Shape, double NewPosition)> Shapes) CalculateNewPositions(
            StackShapesAndGruntObjectsHistoryCommand command,
            double currentPosition,
            IPositionShape[] sorted,
            Func<IObject, double> shapeToProperty)
        {
            var pageObjects = new List<(IPageObject Key, IPositionDefinition NewPosition)>();
            var shapes = new List<(IObject Shape, double NewPosition)>();

            var keyShape = command.KeyShape;

            foreach (var item in sorted)
            {
                // The key shape anchors the stack, so it is neither moved nor counted in the
                // running position.
                if (keyShape.IsSame(item))
                {
                    continue;
                }

                // Slide shapes advance by the orientation's size accessor, and page objects
                // advance inside GetNewRectangle. Items of any other type go into neither list.
                if (item is PPShape ppShape)
                {
                    shapes.Add((ppShape.Shape, currentPosition));

                    currentPosition += shapeToProperty(ppShape.Shape);

                    continue;
                }

                if (item is GruntShape ppSgrunt)
                {
                    // A page object without bounds stops the whole command before anything moves,
                    // because positions are applied only after this method returns.
                    if (!(ppSgrunt.PageObject.Position is IBoundsDefinition def))
                    {
                        throw new InvalidOperationException("Cannot move a page object that has no position or size.");
                    }

                    var position = CustomPositionDefinition.Create(this.GetNewRectangle(
                        ref currentPosition,
                        def.Bounds,
                        command.Orientation));

                    pageObjects.Add((ppSgrunt.PageObject, position));
                }
            }

            return (pageObjects, shapes);
        }

        /// <summary>
        /// Replaces only the stacking coordinate and keeps the size and the other coordinate, then
        /// advances current through ref. Example: Vertical with current 150 and width 40 gives Left
        /// 150 and leaves current at 190.
        /// </summary>
        private Rectangle GetNewRectangle(
            ref double current,
            Rectangle bounds,
            Orientation orientation)
        {
            Rectangle result;

            switch (orientation)
            {
                case Orientation.Vertical:
                    result = new Rectangle(
                        current,
                        bounds.Top,
                        bounds.Width,
                        bounds.Height);

                    current = current + bounds.Width;

                    break;

                case Orientation.Horizontal:
                    result = new Rectangle(
                        bounds.Left,
                        current,
                        bounds.Width,
                        bounds.Height);

                    current = current + bounds.Height;

                    break;

                default:
                    throw new InvalidOperationException("Orientation must be set");
            }

            return result;
        }

        /// <summary>
        /// Horizontal stacks downward from the key shape's bottom edge, using Top and Height.
        /// Vertical stacks rightward from its right edge, using Left and Width. Coordinates are
        /// truncated to int for ordering, so tops of 10.2 and 10.9 tie and are then ordered by the
        /// other axis.
        /// </summary>
        private PreparedResult PrepareAccordingToOrientation(
            StackShapesAndGruntObjectsHistoryCommand command,
            List<IPositionShape> objects)
        {
            IPositionShape[] sortedObjects;
            double startPosition;
            Func<IObject, double> shapeToProperty;
            Action<IObject, double> setShapeProperty;

            switch (command.Orientation)
            {
                case Orientation.Horizontal:

                    sortedObjects = objects.OrderBy(x => (int)x.Top).ThenBy(x => (int)x.Left).ToArray();
                    startPosition = command.KeyShape.Top + command.KeyShape.Height;
                    shapeToProperty = shape => shape.Height;
                    setShapeProperty = (shape, value) => shape.Top = (float)value;

                    break;

                case Orientation.Vertical:

                    sortedObjects = objects.OrderBy(x => (int)x.Left).ThenBy(x => (int)x.Top).ToArray();
                    startPosition = command.KeyShape.Left + command.KeyShape.Width;
                    shapeToProperty = shape => shape.Width;
                    setShapeProperty = (shape, value) => shape.Left = (float)value;

                    break;

                default:
                    throw new InvalidOperationException("Orientation must be set");
            }

            return new PreparedResult(
                sortedObjects,
                startPosition,
                shapeToProperty,
                setShapeProperty
                );
        }

        /// <summary>
        /// Shapes are added before page objects. Because OrderBy is stable, ties after sorting keep
        /// shapes ahead of page objects.
        /// </summary>
        private static List<IPositionShape> WrapAndMerge(
            ImmutableArray<IObject> shapes,
            ImmutableArray<IPageObject> pageObjects)
        {
            List<IPositionShape> result = new List<Primitives.IPositionShape>();

            foreach (var shape in shapes)
            {
                result.Add(new PPShape(shape, false));
            }

            foreach (var pageObject in pageObjects)
            {
                result.Add(new GruntShape(pageObject, false));
            }

            return result;
        }

        public void Execute(StackShapesAndGruntObjectsHistoryCommand command, IHistoryCommandContext ctx)
        {
            var merged = WrapAndMerge(command.Shapes, command.PageObjects);
            var prepared = PrepareAccordingToOrientation(command, merged);

            var positions = this.CalculateNewPositions(
                command,
                prepared.StartPosition,
                prepared.SortedObjects,
                prepared.ShapeToProperty);

            foreach (var item in positions.PageObjects)
            {
                // Each page object is moved through a SetPageObjectPositionProcess keyed by the
                // page object's Key.
                ctx.Run(new SetPageObjectPositionProcess(item.Key.Key, item.NewPosition));
            }

            // Shape coordinates are written directly rather than through a process, and they are
            // written only after a history step has been ensured.
            ctx.EnsureHistoryStep();

            foreach (var item in positions.Shapes)
            {
                // The setter chosen for the orientation casts the double to float.
                prepared.SetShapeProperty(item.Shape, item.NewPosition);
            }
        }

        /// <summary>
        /// Bundles the orientation-specific choices. The constructor rejects a null array or
        /// delegate; StartPosition has no check.
        /// </summary>
        private struct PreparedResult
        {
            public PreparedResult(
                IPositionShape[] sortedObjects,
                double startPosition,
                Func<IObject, double> shapeToProperty,
                Action<IObject, double> setShapeProperty)
            {
                this.SortedObjects = sortedObjects ?? throw new ArgumentNullException(nameof(sortedObjects));
                this.StartPosition = startPosition;
                this.ShapeToProperty = shapeToProperty ?? throw new ArgumentNullException(nameof(shapeToProperty));
                this.SetShapeProperty = setShapeProperty ?? throw new ArgumentNullException(nameof(setShapeProperty));

            }
            public Action<IObject, double> SetShapeProperty { get; }

            public Func<IObject, double> ShapeToProperty { get; }

            public IPositionShape[] SortedObjects { get; }

            public double StartPosition { get; }
        }
    }

}
