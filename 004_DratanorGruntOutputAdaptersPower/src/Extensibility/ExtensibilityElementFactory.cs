using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility
{
    /// <summary>
    /// Factory to produce and manage extensibility elements
    /// </summary>
    public sealed class ExtensibilityElementFactory : IExtensibilityElementFactory
    {
        private readonly IEnumerable<IRibbonButtonFactory> _ribbonButtonFactories;
        private readonly IEnumerable<IRibbonToggleButtonFactory> _ribbonToggleButtonFactories;

        /// <summary>
        /// Creates a new instance of the <see cref="ExtensibilityElementFactory"/> class.
        /// </summary>
        public ExtensibilityElementFactory(IEnumerable<IRibbonButtonFactory> ribbonButtonFactories, IEnumerable<IRibbonToggleButtonFactory> ribbonToggleButtonFactories)
        {
            _ribbonButtonFactories = ribbonButtonFactories;
            _ribbonToggleButtonFactories = ribbonToggleButtonFactories;
        }

        private TFactory Get<TFactory>() where TFactory : IRibbonButtonFactory
        {
            // First() throws InvalidOperationException when no factory of this type is registered;
            // if several are, the first in registration order wins.
            return _ribbonButtonFactories.OfType<TFactory>().First();
        }

        private TFactory GetToggle<TFactory>() where TFactory : IRibbonToggleButtonFactory
        {
            return _ribbonToggleButtonFactories.OfType<TFactory>().First();
        }

        /// <inheritdoc/>
        /// <exception cref="InvalidOperationException">Thrown when <typeparamref name="TFactory"/> is not registered with the container's collection of <see cref="IRibbonButtonFactory"/>.</exception>
        public ButtonElement CreateButtonElement<TFactory>()
            where TFactory : IRibbonButtonFactory, IElementFactory<ButtonElement>
        {
            var factory = Get<TFactory>();
            var button = factory.CreateElement();
            return button;
        }

        /// <inheritdoc/>
        /// <exception cref="InvalidOperationException">Thrown when <typeparamref name="TFactory"/> is not registered with the container's collection of <see cref="IRibbonButtonFactory"/>.</exception>
        public MenuButtonElement CreateMenuButtonElement<TFactory>(IEnumerable<IMenuChild> children)
            where TFactory : IRibbonButtonFactory, IElementFactory<MenuButtonElement>
        {
            var factory = Get<TFactory>();
            var button = factory.CreateElement();
            // Children are appended in the order given, which is the order the menu shows them in.
            foreach (var child in children)
            {
                button.Add(child);
            }

            return button;
        }

        /// <inheritdoc/>
        /// <exception cref="InvalidOperationException">Thrown when <typeparamref name="TFactory"/> is not registered with the container's collection of <see cref="IRibbonToggleButtonFactory"/>.</exception>
        public ToggleButtonElement CreateToggleButtonElement<TFactory>()
            where TFactory : IRibbonToggleButtonFactory, IElementFactory<ToggleButtonElement>
        {
            var factory = GetToggle<TFactory>();
            var button = factory.CreateElement();
            return button;
        }

        /// <inheritdoc/>
        /// <exception cref="InvalidOperationException">Thrown when <typeparamref name="TFactory"/> is not registered with the container's collection of <see cref="IRibbonButtonFactory"/>.</exception>
        public UnsizedButtonElement CreateUnsizedButtonElement<TFactory>()
            where TFactory : IRibbonButtonFactory, IElementFactory<UnsizedButtonElement>
        {
            var factory = Get<TFactory>();
            var button = factory.CreateElement();
            return button;
        }
    }
}
