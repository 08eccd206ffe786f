/*
 * Adapts a page object to IPositionShape. The four position getters read the bounds from
 * PageObject.Position on every access and throw InvalidOperationException when that position is
 * not an IBoundsDefinition, so they are only usable for positioned page objects. IsSame compares
 * page objects by data equality rather than by reference, and returns false for any shape that is
 * not a GruntShape.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Primitives
{
    public class GruntShape : IPositionShape
    {
        public GruntShape(IPageObject pageObject, bool isSelected)
        {
            // A null page object is rejected here so the getters can dereference PageObject
            // without further checks.
            PageObject = pageObject ?? throw new ArgumentNullException(nameof(pageObject));
            IsSelected = isSelected;
        }

        public double Height
        {
            get
            {
                // The type test runs on every read, so nothing about the position is captured at
                // construction.
                if (!(PageObject.Position is IBoundsDefinition bounds))
                {
                    throw new InvalidOperationException("Cannot get position of a non-positioned PageObject");
                }

                return bounds.Bounds.Height;
            }
        }

        public double Left
        {
            get
            {
                if (!(PageObject.Position is IBoundsDefinition bounds))
                {
                    throw new InvalidOperationException("Cannot get position of a non-positioned PageObject");
                }

                return bounds.Bounds.Left;
            }
        }

        public IPageObject PageObject { get; }

        public double Top
        {
            get
            {
                if (!(PageObject.Position is IBoundsDefinition bounds))
                {
                    throw new InvalidOperationException("Cannot get position of a non-positioned PageObject");
                }

                return bounds.Bounds.Top;
            }
        }

        public double Width
        {
            get
            {
                if (!(PageObject.Position is IBoundsDefinition bounds))
                {
                    throw new InvalidOperationException("Cannot get position of a non-positioned PageObject");
                }

                return bounds.Bounds.Width;
            }
        }

        public bool IsSelected { get; }

        public bool IsSame(IPositionShape other)
        {
            return other is GruntShape shape && PageObject.IsDataEqual(shape.PageObject);
        }
    }
}
