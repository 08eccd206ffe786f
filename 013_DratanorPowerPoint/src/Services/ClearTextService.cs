/*
 * Removes all text from a host shape by setting each reachable text range to an empty string.
 * ClearText picks a route by shape type: groups and SmartArt go through ClearGroup, tables through
 * ClearTable, and any other shape with a text frame goes straight to ClearTextFrame, which all
 * three routes share. Every COM object fetched on the way is released in a finally block,
 * innermost first, and a failure while clearing one frame is swallowed so the walk goes on.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.InteropServices;

namespace Dratanor.PowerPoint.Services {
    internal static class ClearTextService {


	    #region Methods
		
        /// <summary>
        /// Any exception from reading the shape type or text frame, or from walking a group or
        /// table, is rethrown through ExceptionWrapper.WrapException; a shape that is none of
        /// group, SmartArt or table and has no text frame is left untouched.
        /// </summary>
        internal static void ClearText(Microsoft.Office.Interop.PowerPoint.Shape com_shape) {
            try {
                var com_shapeType = com_shape.Type;
                if (com_shapeType == Microsoft.Office.Core.MsoShapeType.msoGroup ||
					com_shape.Type == Microsoft.Office.Core.MsoShapeType.msoSmartArt) {
                    ClearGroup(com_shape);
				} else if (com_shapeType == Microsoft.Office.Core.MsoShapeType.msoTable) {
                    ClearTable(com_shape);
                } else if (com_shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue) {
                    Microsoft.Office.Interop.PowerPoint.TextFrame2 com_textFrame2 = null;
                    try {
                        com_textFrame2 = com_shape.TextFrame2;
                        ClearTextFrame(com_textFrame2);
                    } finally {
                        Marshal.IfComObjectThenRelease(com_textFrame2);
                    }
                }
            } catch (Exception ex) {
				throw ExceptionWrapper.WrapException(ex);
            }
		}
		
		#endregion

        /// <summary>
        /// Visits only the direct GroupItems, by 1-based index from 1 to Count; an item without a
        /// text frame is skipped, and an item that is itself a group is checked like any other
        /// shape rather than walked into.
        /// </summary>
        static void ClearGroup(Microsoft.Office.Interop.PowerPoint.Shape com_shape) {
            Microsoft.Office.Interop.PowerPoint.GroupShapes groupShapes = null;
            try {
                groupShapes = com_shape.GroupItems;
                int count = groupShapes.Count;
                for (int i = 1; i <= count; i++) {
                    Microsoft.Office.Interop.PowerPoint.Shape shape = null;
                    try {
                        shape = groupShapes.Item(i);

                        if (shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue) {
                            Microsoft.Office.Interop.PowerPoint.TextFrame2 textFrame = null;
                            try {
                                textFrame = shape.TextFrame2;
                                ClearTextFrame(textFrame);
                            } finally {
                                Marshal.IfComObjectThenRelease(textFrame);
                            }
                        }
                    } finally {
                        Marshal.IfComObjectThenRelease(shape);
                    }
                }
            } finally {
                Marshal.IfComObjectThenRelease(groupShapes);
            }
        }

        /// <summary>
        /// Clears every cell row by row and column by column with 1-based indexes, so a 3-row by
        /// 2-column table makes 6 Cell calls; both counts are read once before the loops.
        /// </summary>
        static void ClearTable(Microsoft.Office.Interop.PowerPoint.Shape com_shape) {
            Microsoft.Office.Interop.PowerPoint.Table table = null;
            Microsoft.Office.Interop.PowerPoint.Columns columns = null;
            Microsoft.Office.Interop.PowerPoint.Rows rows = null;
            try {
				table = com_shape.Table;
				columns = table.Columns;
                rows = table.Rows;

                int columnCount = columns.Count;
                int rowCount = rows.Count;
                for (int row = 1; row <= rowCount; row++) {
                    for (int col = 1; col <= columnCount; col++) {
                        Microsoft.Office.Interop.PowerPoint.Cell cell = null;
                        Microsoft.Office.Interop.PowerPoint.Shape shape = null;
                        Microsoft.Office.Interop.PowerPoint.TextFrame2 textFrame = null;
                        try {
                            cell = table.Cell(row, col);
                            shape = cell.Shape;
                            if (shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue) {
                                textFrame = shape.TextFrame2;
                                ClearTextFrame(textFrame);
                            }
                        } finally {
							// Released per cell in reverse order of fetching, so references do not
							// pile up across the loop.
							Marshal.IfComObjectThenRelease(textFrame);
							Marshal.IfComObjectThenRelease(shape);
							Marshal.IfComObjectThenRelease(cell);
                        }
                    }
                }
            } finally {
                Marshal.IfComObjectThenRelease(rows);
                Marshal.IfComObjectThenRelease(columns);
                Marshal.IfComObjectThenRelease(table);
            }
        }

        /// <summary>
        /// Because every exception is caught here, one frame that cannot be cleared does not stop a
        /// group or table walk, and ClearText's wrapper never sees it.
        /// </summary>
        static void ClearTextFrame(Microsoft.Office.Interop.PowerPoint.TextFrame2 com_textFrame) {
            Microsoft.Office.Core.TextRange2 textRange = null;
            try {
                textRange = com_textFrame.TextRange;
                ClearTextRange(textRange);
			//This except is here due to a well known MS bug with powerpoint and tables.
			//http://support.microsoft.com/default.aspx?scid=kb%3Ben-us%3B240040
			} catch (Exception) {

			} finally {
                Marshal.IfComObjectThenRelease(textRange);
			}
        }
		
        /// <summary>
        /// Replaces the whole text of the range with an empty string in one assignment.
        /// </summary>
        static void ClearTextRange(Microsoft.Office.Core.TextRange2 com_textRange) {
            com_textRange.Text = string.Empty;
        }
    }
}
