/*
 * Creates ribbon extensibility elements from a factory type argument. That type must be a ribbon
 * button or toggle button factory and also an element factory for the returned element type, so a
 * single type supplies both the behaviour and the element.
 */
using Dratanor.Office.Extensibility.Elements;
using System.Collections.Generic;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility
{
    public interface IExtensibilityElementFactory
    {
        ButtonElement CreateButtonElement<TFactory>()
            where TFactory : IRibbonButtonFactory, IElementFactory<ButtonElement>;

        /// <summary>
        /// Menu buttons also take their child items as IMenuChild elements.
        /// </summary>
        MenuButtonElement CreateMenuButtonElement<TFactory>(IEnumerable<IMenuChild> children)
            where TFactory : IRibbonButtonFactory, IElementFactory<MenuButtonElement>;

        ToggleButtonElement CreateToggleButtonElement<TFactory>()
            where TFactory : IRibbonToggleButtonFactory, IElementFactory<ToggleButtonElement>;

        UnsizedButtonElement CreateUnsizedButtonElement<TFactory>()
            where TFactory : IRibbonButtonFactory, IElementFactory<UnsizedButtonElement>;
    }
}
