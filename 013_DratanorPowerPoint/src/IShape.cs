/*
 * Wraps one shape on a slide. Its position and size are settable floats, and IncrementLeft and
 * IncrementTop shift the position by a delta. Formatting is reached through separate objects:
 * fill, line, shadow, glow, reflection, soft edge, 3-D and TextFrame2 text. HorizontalFlip,
 * VerticalFlip, LockAspectRatio, Id and ZOrderPosition are read-only. ZOrder changes stacking
 * through an MsoZOrderCmd, which is why Microsoft.Office.Core is imported.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Microsoft.Office.Core;
using System;

namespace Dratanor.PowerPoint
{
    public interface IShape
    {
        IAdjustments Adjustments { get; }
        AutoShapeType AutoShapeType { get; set; }
        IChart Chart { get; }
        bool Connector { get; }
        IConnectorFormat ConnectorFormat { get; }
        IFillFormat FillFormat { get; }
        IGlowFormat Glow { get; }
        bool HasTextFrame { get; }
        float Height { get; set; }
        bool HorizontalFlip { get; }
        int Id { get; }
        float Left { get; set; }
        ILineFormat LineFormat { get; }
        bool LockAspectRatio { get; }
        string Name { get; set; }
        IPlaceholderFormat PlaceholderFormat { get; }
        IReflectionFormat Reflection { get; }
        float Rotation { get; set; }
        IShadowFormat Shadow { get; }
        ShapeStyleIndex ShapeStyle { get; set; }
        ShapeType ShapeType { get; }
        ISoftEdgeFormat SoftEdge { get; }
        ITagCollection Tags { get; }
        ITextFrame2 TextFrame2 { get; }
        IThreeDFormat ThreeD { get; }
        float Top { get; set; }
        /// <summary>
        /// Type and ShapeType both return ShapeType; this interface does not say how the two
        /// differ.
        /// </summary>
        ShapeType Type { get; }
        bool VerticalFlip { get; }
        bool Visible { get; set; }
        float Width { get; set; }
        int ZOrderPosition { get; }

        void Delete();
        /// <summary>
        /// These take a delta relative to the current position, while the Left and Top setters take
        /// an absolute position.
        /// </summary>
        void IncrementLeft(float delta);
        void IncrementTop(float delta);

        [Obsolete("Replace with augmentation implementation - waiting for groups")]
        void UnsafeClearText();

        /// <summary>
        /// Sets a drawing object's position in the z-order.
        /// </summary>
        void ZOrder(MsoZOrderCmd command);

        /// <summary>
        /// Sets all of the properties of the selected drawing object to the values
        /// defined for the template of the active presentation.
        /// </summary>
        void SetShapesDefaultProperties();
    }
}
