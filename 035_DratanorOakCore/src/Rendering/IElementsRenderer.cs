/*
 * Draws a computed render result onto a System.Drawing graphics surface.
 */
using System.Drawing;
using Dratanor.Elements.Results;

namespace Dratanor.Oak.Core.Rendering
{
    public interface IElementsRenderer
    {
        void Render(System.Drawing.Graphics graphics, RenderResult renderResult);
    }
}
