using Dratanor.Office;
using Dratanor.Office.Augmentation;

namespace Dratanor.PowerPoint
{
    public interface ITextFrame2
    {
        /// <summary>
        /// Determines whether the size of a shape is automatically adjusted
        /// to fit its text. Read/write MsoAutoSize.
        /// </summary>
        AutoSize AutoSize { get; set; }

        /// <summary>
        /// A TextColumn object.
        /// </summary>
        ITextColumn2 Column { get; }

        /// <summary>
        /// Determines whether text in a shape is horizontally centered. 
        /// Read/write MsoHorizontalAnchor.
        /// </summary>
        HorizontalAnchor HorizontalAnchor { get; set; }

        /// <summary>
        /// Specifies the distance, in points (72 points equal 1 inch), 
        /// between the lower side of the shape contents and the lower 
        /// side of the shape text. Read/write Single.
        /// </summary>
        float MarginBottom { get; set; }

        /// <summary>
        /// Specifies the distance, in points (72 points equal 1 inch), 
        /// between the left side of the shape text and the left side 
        /// of the shape. Read/write Single.
        /// </summary>
        float MarginLeft { get; set; }

        /// <summary>
        /// Specifies the distance, in points (72 points equal 1 inch), 
        /// between the right side of the shape text and the right side 
        /// of the shape. Read/write Single.
        /// </summary>
        float MarginRight { get; set; }

        /// <summary>
        /// Specifies the distance, in points (72 points equal 1 inch), 
        /// between the upper side of the shape contents and the upper 
        /// side of the shape text. Read/write Single.
        /// </summary>
        float MarginTop { get; set; }

        /// <summary>
        /// Specifies the horizontal orientation of the shape text.
        /// Read/write MsoTextOrientation.
        /// </summary>
        TextOrientation Orientation { get; set; }

        /// <summary>
        /// A TextRange object that represents the text of the shape.
        /// </summary>
        ITextRange TextRange { get; }

        /// <summary>
        /// Specifies the vertical origin of the shape text relative to 
        /// its shape. Read/write MsoVerticalAnchor.
        /// </summary>
        VerticalAnchor VerticalAnchor { get; set; }

        /// <summary>
        /// Represents the WarpFormat object that allows access to the 
        /// warp properties of a Microsoft Word Art object.
        /// </summary>
        WarpFormat WarpFormat { get; set; }

        /// <summary>
        /// Determines the WordArt format of the specified drawing object.
        /// Read/write MsoPresetTextEffect.
        /// </summary>
        PresetTextEffect WordArtFormat { get; set; }

        /// <summary>
        /// Specifies whether text wraps to fit the shape. 
        /// Read/write MsoTriState.
        /// </summary>
        bool WordWrap { get; set; }
    }
}
