/*
 * Split container that resizes its panels live while the splitter is dragged, instead of moving
 * them only on release. It reuses IsSplitterFixed as a drag-in-progress flag. Setting it on mouse
 * down stops the base class's own drag handling. While the left button stays down, each mouse move
 * sets SplitterDistance directly.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI
{
    /// <summary>
    /// This attribute makes Visual Studio open the class in code view rather than in the designer.
    /// </summary>
    [DesignerCategory("Code")]
    internal class ImmidiateSplitContainer : SplitContainer
    {
        protected override void OnMouseDown(MouseEventArgs e)
        {
            IsSplitterFixed = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (IsSplitterFixed)
            {
                if (e.Button.Equals(MouseButtons.Left))
                {
                    if (Orientation.Equals(Orientation.Vertical))
                    {
                        // The strict bounds keep the distance inside the control, so a pointer at
                        // or past an edge leaves the splitter where it is.
                        if (e.X > 0 && e.X < Width)
                        {
                            SplitterDistance = e.X;
                            Refresh();
                        }
                    }
                    else
                    {
                        if (e.Y > 0 && e.Y < Height)
                        {
                            SplitterDistance = e.Y;
                            Refresh();
                        }
                    }
                }
                else
                {
                    // If the left button is no longer pressed, for example because it was released
                    // outside the control, drag mode ends here.
                    IsSplitterFixed = false;
                }
            }

            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Clearing the flag ends the drag and restores normal splitter behaviour.
            IsSplitterFixed = false;
            base.OnMouseUp(e);
        }
    }
}
