/*
 * Turns trees of elements into one markup string by walking each root depth first and writing into
 * a shared StringBuilder, so roots appear one after another in the order given.
 */
using System;
using System.Text;

namespace Dratanor.Office.Extensibility
{
    public class ElementsRenderer
    {
        private void RenderSubTree(StringBuilder builder, Interfaces.IElement element)
        {
            Renderers.ElementRenderer renderer = new Renderers.ElementRenderer(element);

            renderer.RenderTagStart(builder);

            // Children are visited only when the element passes this type test.
            if (element is Interfaces.IChildContainer<Interfaces.IChild> parentNode)
            {
                // The end tag is written only after at least one child; a leaf or an empty
                // container gets nothing beyond what RenderTagStart writes.
                if (0 < parentNode.Count) {
                    foreach (Interfaces.IChild child in parentNode)
                        RenderSubTree(builder, child);

                    renderer.RenderTagEnd(builder);
                }
            }
        }

        /// <summary>
        /// Investigates elements to generate a XML string
        /// </summary>
        /// <param name="elements">roots of element trees to analyze</param>
        /// <returns>XML string including root elements</returns>
        public string Render(System.Collections.Generic.IEnumerable<Interfaces.IElement> elements)
        {
            StringBuilder builder = new StringBuilder();
            foreach (Interfaces.IElement element in elements)
                RenderSubTree(builder, element);

            return builder.ToString();
        }
    }
}
