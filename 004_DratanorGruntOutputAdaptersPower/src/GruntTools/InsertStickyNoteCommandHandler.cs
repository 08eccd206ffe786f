/*
 * Inserts a filled folded-corner shape on the active slide to act as a sticky note, headed by the
 * current user's name and a timestamp, and leaves the selection in a body run after that heading.
 * Width, height, gap and font sizes are scaled by the ratio of the slide width to 960 points. The
 * note's left edge is fixed near the right side of the slide, and its top is found by stepping
 * downward until no existing note sits at that spot. Existing notes are found by a tag that this
 * handler writes as its final step.
 */
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Library.Extensions;
using Dratanor.Office.Augmentation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.PowerPoint.Augmentation;
using static Dratanor.PowerPoint.Augmentation.Shapes.AutoShapes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using IShape = Dratanor.PowerPoint.IShape;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.GruntTools
{
	/// <summary>
	/// <see cref="ICommandHandler{TCommand, TCommandContext}"/> that inserts a folded corner shape on the slide that acts as a sticky note.
	/// </summary>
	[VisualizeProgress]
    [TrackMetric("fcbce474-d96c-4dcd-9fc4-ad47e394136d")]
    public sealed class InsertStickyNoteCommandHandler : ICommandHandler<InsertStickyNoteCommand, ICommandContext>
	{
		private const Dratanor.PowerPoint.AutoSize c_autoSize = Dratanor.PowerPoint.AutoSize.ShapeToFitText;
		private const float c_cornerFold = 0.21167f;
		private const int c_gap = 10;
		private const float c_height = 20f;
		private const float c_nameFontSize = 6f;
		/// <summary>
		/// This is the reference width at which the scaling factor is exactly 1.
		/// </summary>
		private const float c_regularSlideWidth = 960f;
		private const string c_tagName = "GRUNT_COMMENT_SHAPE";
		private const string c_textFontName = "Calibri";
		private const float c_textFontSize = 8f;
		private const float c_width = 127.5591f;
		private const bool c_wordWrap = true;
		private static readonly Office.Augmentation.Types.OfficeRGB s_fillColor = Office.Augmentation.Types.OfficeRGB.FromRGB(254, 244, 148);
		private static readonly SolidColorBrush s_nameFontColorBrush = SolidColorBrush.FromARGB(255, 120, 109, 42);
		private static readonly SolidColorBrush s_shadowFillBrush = SolidColorBrush.FromARGB(77, 0, 0, 0);
		private static readonly Office.Augmentation.Types.OfficeRGB s_textFontColor = Office.Augmentation.Types.OfficeRGB.FromRGB(0, 0, 0);
		private readonly IApplicationStateManager _applicationStateManager;
		private readonly IDocumentWindow _documentWindow;

		/// <summary>
		/// Creates a new instance of <see cref="InsertStickyNoteCommandHandler" />.
		/// </summary>
		/// <param name="applicationStateManager">The <see cref="IApplicationStateManager"></see> used to query metadata about the currently executing application.</param>
		/// <param name="documentWindow">The <see cref="IDocumentWindow"/> to use.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if any of the parameters are null.
		/// </exception>
		public InsertStickyNoteCommandHandler(IApplicationStateManager applicationStateManager, IDocumentWindow documentWindow)
		{
			_applicationStateManager = applicationStateManager ?? throw new ArgumentNullException(nameof(applicationStateManager));
			_documentWindow = documentWindow ?? throw new ArgumentNullException(nameof(documentWindow));
		}

		/// <summary>
		/// Scales a font size, snaps it to a half point and clamps it to [minimum, maximum].
		/// Callers pass the regular size as the minimum, so fonts grow on wider slides but never
		/// shrink below their regular size.
		/// </summary>
		private float CalculateFontSize(float regularSize, float scalingFactor, float minimum, float maximum)
		{
			if (regularSize <= 0f)
			{
				throw new ArgumentOutOfRangeException(nameof(regularSize), "Must be larger than zero");
			}
			if (scalingFactor <= 0f)
			{
				throw new ArgumentOutOfRangeException(nameof(scalingFactor), "Must be larger than zero");
			}
			if (minimum <= 0f)
			{
				throw new ArgumentOutOfRangeException(nameof(minimum), "Must be larger than zero");
			}
			if (minimum > maximum)
			{
				throw new ArgumentOutOfRangeException(nameof(minimum), "Minimum must be less than or equal to maximum");
			}
			float newSize = scalingFactor * regularSize;
			// Example: 8 × 1.333 = 10.67, doubled is 21.33, rounded to 21, halved is 10.5.
			// Math.Round uses banker's rounding by default, so an exact tie goes to the even
			// value: 20.5 becomes 20.
			newSize = (float)Math.Round(newSize * 2f, 0) / 2f; //force whole number or number ending in 5
			return Math.Min(maximum, Math.Max(minimum, newSize));
		}

		private float CalculateScalingFactor(IPageSetup pageSetup)
		{
			// For example, a 1280-point-wide slide gives 1.333, and a 720-point slide gives 0.75.
			return pageSetup.SlideWidth / c_regularSlideWidth;
		}

		private float FindFirstAvailableSpot(IDocumentWindow documentWindow, IPageSetup pageSetup, float left, float gap)
		{
			var notes = GetAllNotes(documentWindow);
			// Candidate tops start at one gap and step by one gap while they stay below the slide
			// height.
			for (float top = gap; top < pageSetup.SlideHeight; top += gap)
			{
				if (IsPositionAvailable(notes, left, top))
				{
					return top;
				}
			}

			// When every candidate is taken, the note falls back to the first spot, on top of the
			// existing note there.
			return gap;
		}

		private List<IShape> GetAllNotes(IDocumentWindow documentWindow)
		{
			// Without an active slide there are no notes to avoid, so an empty list is returned.
			if (documentWindow.ActiveSlide is null)
			{
				return new List<IShape>();
			}

			var slide = documentWindow.ActiveSlide;
			var notes = new List<IShape>();
			slide.Shapes.ForceSynchronize();
			foreach (IObject item in slide.Shapes)
			{
				// Only shapes whose tag value equals "TRUE" count as notes. Other shapes never
				// block a spot.
				if (item.Tags.GetValueByName(c_tagName).Equals("TRUE"))
				{
					item.ForceSynchronize();
					notes.Add((IShape)item);
				}
			}

			return notes;
		}

		private bool IsClose(float float1, float float2, float delta)
		{
			return Math.Abs(float1 - float2) < delta;
		}

		private bool IsPositionAvailable(List<IShape> notes, float left, float top)
		{
			// A spot counts as taken only when an existing note's top-left corner lies within 1
			// point of it on both axes. Overlap of the note bodies is not checked.
			return !notes.Any(n => IsClose(left, n.Left, 1f) && IsClose(top, n.Top, 1f));
		}

		/// <summary>
		///   <see cref="ICommandHandler{TCommand, TCommandContext}" />.
		/// </summary>
		public void Execute(InsertStickyNoteCommand command, ICommandContext ctx)
		{
			// Without an active slide nothing is inserted and no history step is opened.
			if (_documentWindow.ActiveSlide is null)
			{
				return;
			}

			var userName = _applicationStateManager.GetName();
			//insert
			var pageSetup = _documentWindow.Presentation.PageSetup;
			var scalingFactor = CalculateScalingFactor(pageSetup);
			// Example at scale 1: 960 − 127.5591 − 10 gives a left edge of about 822.44.
			var left = (float)(pageSetup.SlideWidth - c_width * scalingFactor - c_gap * scalingFactor);
			var top = FindFirstAvailableSpot(_documentWindow, pageSetup, left, c_gap * scalingFactor);
			// The history step is opened after the read-only position search and before the first
			// change to the slide.
			ctx.EnsureHistoryStep();
			var autoShape = new FoldedCorner(c_cornerFold);
			var shape = _documentWindow.ActiveSlide.Shapes.AddShape(autoShape, left, top, c_width * scalingFactor, c_height * scalingFactor);
			shape.LineFormat.SetNone();
			var shadow = new Shadow(
				ShadowType.ShadowMixed,
				ShadowStyle.ShadowStyleOuterShadow,
				s_shadowFillBrush,
				100f,
				4f,
				0f,
				1f,
				false,
				false,
				true);
			shape.Effect = new Effect(Glow.None, Office.Augmentation.Reflection.None, Office.Augmentation.SoftEdge.None, ThreeD.None, shadow);
			//settings
			var properties = shape.TextFrame2;
			properties.AutoSize = c_autoSize;
			properties.WordWrap = c_wordWrap;
			properties.VerticalAnchor = Office.Augmentation.VerticalAnchor.AnchorMiddle;
			shape.Top = top;
			var d = DateTime.Now;
			// The culture is fixed to en-US, so month names do not depend on the user's locale.
			// The heading reads as the abbreviated month, the day passed through GetOrdinal, the
			// year and the 24-hour time, in parentheses and followed by a colon.
			var postfix = string.Format(new CultureInfo("en-US", false), "({0:MMM} {1}, {0:yyyy} @ {0:HH:mm}):", d, d.Day.GetOrdinal());
			// The name font is clamped to the range 6 to 16, and the text font to the range 8 to
			// 20.
			var nameFontSize = CalculateFontSize(c_nameFontSize, scalingFactor, c_nameFontSize, 16f);
			var textFontSize = CalculateFontSize(c_textFontSize, scalingFactor, c_textFontSize, c_height);
			// The text is one left-aligned paragraph holding the heading line and an empty second
			// line. A null user name becomes empty, so the heading then starts with a space.
			var complexText = new Office.Augmentation.ComplexText(
				new Office.Augmentation.ComplexText.Paragraph(
					Office.Augmentation.ParagraphAlignment.AlignLeft,
					Office.Augmentation.BulletStyle.None,
					0,
					true,
					0f,
					new Office.Augmentation.ComplexText.Line(
						new Office.Augmentation.ComplexText.Segment(
							(userName ?? string.Empty) + " " + postfix,
							false,
							s_nameFontColorBrush,
							false,
							c_textFontName,
							nameFontSize,
							false,
							false,
							0f)),
					new Office.Augmentation.ComplexText.Line(Array.Empty<Office.Augmentation.ComplexText.Segment>())));
			properties.SetText(complexText);
			//text formatting
			using (var wholeRange = properties.TextRange)
			{
				shape.FillFormat.FillBrush = SolidColorBrush.FromRGBT(s_fillColor, 0f);
				// A single space is appended after the heading and given the body size and colour.
				// Selecting it leaves the selection on this body run rather than on the heading.
				using (var commentRange = wholeRange.InsertAfter(" "))
				{
					commentRange.Font.Size = textFontSize;
					commentRange.Font.Fill.ForeColor.BGR = s_textFontColor.Bgr;
					commentRange.Select();
				}

				// The tag is added last. Only tagged shapes are found by GetAllNotes, so later
				// inserts step past this note's position.
				shape.Tags.Add(c_tagName, "TRUE");
			}
		}
	}
}
