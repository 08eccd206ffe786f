/*
 * Applies one language to all the text it reaches in a presentation by walking the COM object tree
 * from the top down. SetLanguage sets the presentation's default language, then visits every
 * slide's shapes, and then, for every design, the custom layouts of its slide master and their
 * shapes. Each shape is routed to a group, table or plain text-frame handler, and every text
 * frame's TextRange gets the language as an MsoLanguageID. Every COM object fetched along the way
 * is released in a finally block right after use, and every COM collection is indexed from 1 to
 * Count inclusive.
 */
using System;
using INTEROP = Microsoft.Office.Interop.PowerPoint;
using PPT = Microsoft.Office.Interop.PowerPoint;
using MO = Microsoft.Office.Core;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint
{
	internal static class SetLanguageService
	{
		internal static void SetLanguage(PPT.Presentation presentation, LanguageID language)
		{
			try
			{
				// Any failure in the walk, including the null check in VisitPresentation, is
				// rethrown as the result of ExceptionWrapper.WrapException; changes already made
				// stay in place.
				VisitPresentation(presentation, language);
			}
			catch (Exception ex)
			{
				throw ExceptionWrapper.WrapException(ex);
			}
		}

		private static void VisitCustomLayout(INTEROP.CustomLayout com_customLayout, LanguageID language)
		{
			INTEROP.Shapes? com_shapes = null;
			try
			{
				com_shapes = com_customLayout.Shapes;
				VisitShapes(com_shapes, language);
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_shapes);
			}
		}

		private static void VisitCustomLayouts(
			INTEROP.CustomLayouts com_customLayouts,
			LanguageID language)
		{
			int count = com_customLayouts.Count;
			// COM collections are one-based, so with three layouts i takes the values 1, 2 and 3.
			for (int i = 1; i <= count; i++)
			{
				INTEROP.CustomLayout? com_customLayout = null;
				try
				{
					com_customLayout = com_customLayouts[i];
					VisitCustomLayout(com_customLayout, language);
				}
				finally
				{
					Marshal.IfComObjectThenRelease(com_customLayout);
				}
			}
		}

		private static void VisitDesign(
			INTEROP.Design com_design,
			LanguageID language)
		{
			INTEROP.Master? com_slideMaster = null;
			try
			{
				// Only the design's slide master is visited, and from there its custom layouts and
				// their shapes.
				com_slideMaster = com_design.SlideMaster;
				VisitSlideMaster(com_slideMaster, language);
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_slideMaster);
			}
		}

		private static void VisitDesigns(
			INTEROP.Designs designs,
			LanguageID language)
		{
			int count = designs.Count;
			for (int i = 1; i <= count; i++)
			{
				INTEROP.Design? com_design = null;
				try
				{
					com_design = designs[i];
					VisitDesign(com_design, language);
				}
				finally
				{
					Marshal.IfComObjectThenRelease(com_design);
				}
			}
		}

		private static void VisitGroup(
			INTEROP.Shape com_shape,
			LanguageID languageID)
		{
			INTEROP.GroupShapes? com_groupItems = null;
			try
			{
				// Items are handled here rather than through VisitShape, so each one only has its
				// own text frame set; a table or group held inside the group is not walked any
				// further.
				com_groupItems = com_shape.GroupItems;
				int count = com_groupItems.Count;
				for (int i = 1; i <= count; i++)
				{
					INTEROP.Shape? com_groupShape = null;
					try
					{
						com_groupShape = com_groupItems[i];
						if (com_groupShape.HasTextFrame == MO.MsoTriState.msoTrue)
						{
							INTEROP.TextFrame2? com_textFrame = null;
							try
							{
								com_textFrame = com_groupShape.TextFrame2;
								VisitTextFrame(com_textFrame, languageID);
							}
							finally
							{
								Marshal.IfComObjectThenRelease(com_textFrame);
							}
						}
					}
					finally
					{
						Marshal.IfComObjectThenRelease(com_groupShape);
					}
				}
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_groupItems);
			}
		}

		private static void VisitPresentation(
			PPT.Presentation com_presentation,
			LanguageID language)
		{
			if (com_presentation == null)
			{
				throw new ArgumentNullException(nameof(com_presentation));
			}

			INTEROP.Slides? com_slides = null;
			INTEROP.Designs? com_designs = null;
			try
			{
				// The default language is set before any text range, so it changes even if the
				// later walk stops part-way.
				com_presentation.DefaultLanguageID = (MO.MsoLanguageID)language;
				com_slides = com_presentation.Slides;
				VisitSlides(com_slides, language);

				com_designs = com_presentation.Designs;
				VisitDesigns(com_designs, language);
			}
			finally
			{
				// Either reference may still be null here if a failure came before its assignment.
				Marshal.IfComObjectThenRelease(com_slides);
				Marshal.IfComObjectThenRelease(com_designs);
			}
		}

		private static void VisitShape(
			INTEROP.Shape com_shape,
			LanguageID language)
		{
			// Groups and SmartArt share the group handler and return without the text-frame step
			// below.
			if (com_shape.Type == MO.MsoShapeType.msoGroup
				|| com_shape.Type == MO.MsoShapeType.msoSmartArt)
			{
				VisitGroup(com_shape, language);
				return;
			}

			if (com_shape.Type == MO.MsoShapeType.msoTable)
			{
				VisitTable(com_shape, language);
				return;
			}

			// A shape with no text frame is skipped.
			if (com_shape.HasTextFrame != MO.MsoTriState.msoTrue)
			{
				return;
			}
			{
				INTEROP.TextFrame2? com_textFrame = null;
				try
				{
					com_textFrame = com_shape.TextFrame2;
					VisitTextFrame(com_textFrame, language);
				}
				finally
				{
					Marshal.IfComObjectThenRelease(com_textFrame);
				}
			}
		}

		private static void VisitShapes(
			INTEROP.Shapes com_shapes,
			LanguageID language)
		{
			int count = com_shapes.Count;
			for (int i = 1; i <= count; i++)
			{
				INTEROP.Shape? com_shape = null;
				try
				{
					com_shape = com_shapes[i];
					VisitShape(com_shape, language);
				}
				finally
				{
					Marshal.IfComObjectThenRelease(com_shape);
				}
			}
		}

		private static void VisitSlideMaster(
			INTEROP.Master com_slideMaster,
			LanguageID language)
		{
			INTEROP.CustomLayouts? com_customLayouts = null;
			try
			{
				com_customLayouts = com_slideMaster.CustomLayouts;
				VisitCustomLayouts(com_customLayouts, language);
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_customLayouts);
			}
		}

		private static void VisitSlide(INTEROP.Slide slide, LanguageID language)
		{
			INTEROP.Shapes? com_shapes = null;
			try
			{
				com_shapes = slide.Shapes;
				VisitShapes(com_shapes, language);
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_shapes);
			}
		}

		private static void VisitSlides(
			INTEROP.Slides com_slides,
			LanguageID language)
		{
			int count = com_slides.Count;
			for (int i = 1; i <= count; i++)
			{
				INTEROP.Slide? com_slide = null;
				try
				{
					com_slide = com_slides[i];
					VisitSlide(com_slide, language);
				}
				finally
				{
					Marshal.IfComObjectThenRelease(com_slide);
				}
			}
		}

		private static void VisitTable(
			INTEROP.Shape com_shape,
			LanguageID languageID)
		{
			INTEROP.Table? com_table = null;
			INTEROP.Columns? com_columns = null;
			INTEROP.Rows? com_rows = null;
			try
			{
				com_table = com_shape.Table;
				com_columns = com_table.Columns;
				com_rows = com_table.Rows;
				int columnsCount = com_columns.Count;
				int rowsCount = com_rows.Count;
				// Counts are read once and cells are visited row by row, one-based, so a 2×3 table
				// yields Cell(1,1), Cell(1,2), Cell(1,3), Cell(2,1) and so on.
				for (int i = 1; i <= rowsCount; i++)
				{
					for (int j = 1; j <= columnsCount; j++)
					{
						INTEROP.Cell? com_cell = null;
						INTEROP.Shape? com_shape2 = null;
						INTEROP.TextFrame2? com_textFrame = null;
						try
						{
							com_cell = com_table.Cell(i, j);
							com_shape2 = com_cell.Shape;
							if (com_shape2.HasTextFrame != MO.MsoTriState.msoTrue)
							{
								// continue still runs the finally block, so the cell and its shape
								// are released even when there is no text frame.
								continue;
							}
							com_textFrame = com_shape2.TextFrame2;
							VisitTextFrame(com_textFrame, languageID);
						}
						finally
						{
							// Released in the reverse order of acquisition: text frame, then
							// shape, then cell.
							Marshal.IfComObjectThenRelease(com_textFrame);
							Marshal.IfComObjectThenRelease(com_shape2);
							Marshal.IfComObjectThenRelease(com_cell);
						}
					}
				}
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_rows);
				Marshal.IfComObjectThenRelease(com_columns);
				Marshal.IfComObjectThenRelease(com_table);
			}
		}

		private static void VisitTextFrame(INTEROP.TextFrame2 com_textFrame, LanguageID language)
		{
			MO.TextRange2? com_textRange = null;
			try
			{
				// A failure while reading the range or setting its language is caught and dropped
				// below, so the walk moves on to the next frame.
				com_textRange = com_textFrame.TextRange;
				VisitTextRange(com_textRange, language);
			}
			catch (Exception)
			{
			}
			finally
			{
				Marshal.IfComObjectThenRelease(com_textRange);
			}
		}

		private static void VisitTextRange(
			MO.TextRange2 com_textRange,
			LanguageID language)
		{
			// The cast passes the LanguageID value through to MsoLanguageID unchanged, and setting
			// it on the frame's whole range covers all of its text.
			com_textRange.LanguageID = (MO.MsoLanguageID)language;
		}
	}
}
