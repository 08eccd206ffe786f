/*
 * Rebuilds a shape's text from a ComplexText model: it clears the frame, then walks paragraphs,
 * lines and segments, appending each piece after the range returned by the previous insertion.
 * Each inserted segment gets its font from ApplyVisualsToText. Alignment, indent and bullet
 * settings from ApplyCorrectBulletStyle go onto the last range of each paragraph. Every range
 * obtained is disposed at the end, even if a step throws.
 */
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using System;
using System.Collections.Generic;
using System.Linq;
using BulletStyle = Dratanor.Office.Augmentation.BulletStyle;
using ITextRange = Dratanor.Office.ITextRange;
using OfficeBulletStyle = Dratanor.Office.BulletStyle;

namespace Dratanor.PowerPoint.Augmentation
{
    public class ComplexTextTextFrameMediator
    {
        #region Private Data Members

        /// <summary>
        /// Vertical tab breaks the line without ending the paragraph, so the lines share one
        /// paragraph format.
        /// </summary>
        private static string s_lineBreak = '\v'.ToString();
        /// <summary>
        /// Carriage return starts a new paragraph, which can take its own alignment, indent and
        /// bullet.
        /// </summary>
        private static string s_paragraphBreak = '\r'.ToString();

        #endregion Private Data Members

        #region Public Methods and Functions

        /// <summary>
        /// Each InsertAfter returns the range of the text just inserted, and that range is both the
        /// anchor for the next insertion and the target for formatting. Example: two one-segment
        /// paragraphs give 'A', '\r', 'B', and paragraph settings go onto the ranges of 'A' and
        /// then 'B'.
        /// </summary>
        public void SetText(PowerPoint.IShape coreShape, ComplexText text)
        {
            ITextRange textRange = coreShape.TextFrame2.TextRange;
            var disposables = new List<IDisposable> { textRange };

            try
            {
                textRange.Text = "";
                int paragraph = 0;
                int line = 0;

                foreach (var textParagraph in text.Paragraphs)
                {
                    if (paragraph > 0)
                    {
                        textRange = textRange.InsertAfter(s_paragraphBreak);
                        disposables.Add(textRange);
                    }
                    else
                    {
                        // Word wrap belongs to the whole frame, so only the first paragraph's
                        // WordWrap is used and later values are ignored.
                        coreShape.TextFrame2.WordWrap = textParagraph.WordWrap;
                    }

                    line = 0;
                    foreach (var textLine in textParagraph.Lines)
                    {
                        if (line > 0)
                        {
                            textRange = textRange.InsertAfter(s_lineBreak);
                            disposables.Add(textRange);
                        }

                        // A line with no segments inserts nothing, but it still counts as a line,
                        // so the next line gets a break before it.
                        if (textLine.Segments.Any())
                        {
                            // When every segment is empty, the line keeps no text, yet the first
                            // segment's font is still applied to the current range: the preceding
                            // break, the space below, or the cleared initial range.
                            if (textLine.Segments.All(x => string.IsNullOrEmpty(x.Text)))
                            {
                                if (textParagraph.BulletStyle != BulletStyle.None)
                                {
                                    // With a bullet, the empty line gets a single space instead of
                                    // no text; without a bullet it stays empty.
                                    textRange = textRange.InsertAfter(" ");
                                    disposables.Add(textRange);
                                }

                                ApplyVisualsToText(textRange, textLine.Segments.First());
                            }
                            else
                            {
                                foreach (var segment in textLine.Segments)
                                {
                                    // In a mixed line, empty segments are skipped entirely and
                                    // their visuals are not applied.
                                    if (!string.IsNullOrEmpty(segment.Text))
                                    {
                                        textRange = textRange.InsertAfter(segment.Text);
                                        disposables.Add(textRange);

                                        ApplyVisualsToText(textRange, segment);
                                    }
                                }
                            }
                        }

                        line++;
                    }

                    // textRange is the last range inserted while handling this paragraph, so
                    // paragraph settings reach the paragraph that holds that range.
                    textRange.ParagraphFormat.Alignment = textParagraph.Alignment;
                    // The model's levels start at 0 while PowerPoint's start at 1, so level 0
                    // becomes 1 and level 2 becomes 3.
                    textRange.ParagraphFormat.IndentLevel = textParagraph.IndentLevel + 1;

                    ApplyCorrectBulletStyle(textRange.ParagraphFormat, textParagraph.BulletStyle, textParagraph.BulletIndentSize);

                    paragraph++;
                }
            }
            finally
            {
                foreach (var disposable in disposables)
                {
                    disposable.Dispose();
                }
            }
        }

        #endregion Public Methods and Functions

        #region Private Methods and Functions

        /// <summary>
        /// Apply appropriate bullet style
        /// </summary>
        private void ApplyCorrectBulletStyle(IParagraphFormat paragraphFormat, BulletStyle bulletStyle, float bulletIndentSize)
        {
            // None returns early and leaves both bullet and indents untouched; every other style
            // falls through to the hanging indent below.
            switch (bulletStyle)
            {
                case BulletStyle.None:
                    return;

                case BulletStyle.Bullet:
                    paragraphFormat.Bullet.Type = BulletType.msoBulletUnnumbered;
                    break;

                case BulletStyle.Dash:
                    paragraphFormat.Bullet.Character = 45;
                    break;

                case BulletStyle.RomanNumbers:
                    paragraphFormat.Bullet.Style = OfficeBulletStyle.RomanNumbers;
                    break;

                case BulletStyle.ArabicNumbers:
                    paragraphFormat.Bullet.Style = OfficeBulletStyle.ArabicNumbers;
                    break;

                case BulletStyle.AlphabeticallyLowercase:
                    paragraphFormat.Bullet.Style = OfficeBulletStyle.AlphabeticallyLowercase;
                    break;

                case BulletStyle.Arrow:
                    paragraphFormat.Bullet.Font.Name = "Wingdings";
                    paragraphFormat.Bullet.Character = 167;
                    break;
            }

            // Hanging indent: the first line starts bulletIndentSize before the left indent.
            // Example: size 18 gives LeftIndent 18 and FirstLineIndent -18, so the bullet sits at
            // 0 and wrapped lines start at 18.
            paragraphFormat.LeftIndent = bulletIndentSize;
            paragraphFormat.FirstLineIndent = -bulletIndentSize;
        }

        /// <summary>
        /// Apply appropriate visuals to the allocated text
        /// </summary>
        private static void ApplyVisualsToText(ITextRange textRange, ComplexText.Segment segment)
        {
            textRange.Font.Name = segment.FontName;
            textRange.Font.Size = segment.FontSize;
            textRange.Font.Bold = segment.Bold;
            textRange.Font.Italic = segment.Italic;
            textRange.Font.Underline = segment.Underline;
            textRange.Font.StrikeThrough = segment.StrikeThrough;
            textRange.Font.BaselineOffset = segment.BaselineOffset;

            // Fill is fetched once for the three settings; Visible is set to true so the color
            // shows even if the fill was hidden.
            var fillFormat = textRange.Font.Fill;
            fillFormat.ForeColor.BGR = segment.Fill.Color.Bgr;
            fillFormat.Transparency = segment.Fill.Transparency;
            fillFormat.Visible = true;
        }

        #endregion Private Methods and Functions
    }
}
