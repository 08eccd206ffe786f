/*
 * Base for image edits. It keeps the edit's rectangle in overlay-canvas coordinates, and
 * subclasses override the hit test.
 */
using System.Windows;

namespace Dratanor.Oak.UI.Controls {
    public abstract class ImageSnippetEditOperation {
        public ImageSnippetEditOperation(Int32Rect screenEditArea) {
            ScreenEditArea = screenEditArea;
        }

        public Int32Rect ScreenEditArea { get; }

        /// <summary>
        /// Half-open containment: the left and top edges are inside, the right and bottom edges are
        /// not.
        /// </summary>
        public virtual bool IsMouseInsideSelection(Point mousePosition) {
            if (mousePosition.X >= ScreenEditArea.X && mousePosition.X < ScreenEditArea.X + ScreenEditArea.Width &&
                mousePosition.Y >= ScreenEditArea.Y && mousePosition.Y < ScreenEditArea.Y + ScreenEditArea.Height) {
                return true;
            }

            return false;
        }
    }
}
