/*
 * Builds the list of context-menu additions for PowerPoint, with each feature group gated by a
 * configuration flag. When "SaveSlideAsTemplate" is enabled, a template button is added to three
 * menus: the slide menu, the slide sorter thumbnail menu and the slide thumbnail menu. When
 * "ChartConverter" is enabled, a conversion button is added to the chart menu. Each button is
 * produced by the injected element factory from the button factory type given as the type
 * argument.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.Factories;
using Dratanor.Office.Extensibility;
using Dratanor.Office.Extensibility.ContextMenus;
using Dratanor.Office.Extensibility.Elements;
using Dratanor.Office.Extensibility.Interfaces;
using Dratanor.Oak.Core.Configuration;
using System.Collections.Immutable;
using MicrosoftAgave = Dratanor.Office.Extensibility.ContextMenus.PowerPointContextMenuIdMso;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Extensibility.ContextMenus
{
    /// <summary>
    /// Extensibility element that produces the context menu configuration.
    /// </summary>
    public sealed class PowerPointContextMenuExtension : IContextMenusExtension
    {
        private readonly IConfiguration _configuration;
        private readonly IExtensibilityElementFactory _extensibilityElementFactory;

        /// <summary>
        /// Creates a new instance of the <see cref="PowerPointContextMenuExtension"/> class.
        /// </summary>
        public PowerPointContextMenuExtension(
            IConfiguration configuration,
            IExtensibilityElementFactory extensibilityElementFactory)
        {
            _configuration = configuration;
            _extensibilityElementFactory = extensibilityElementFactory;
        }

        /// <inheritdoc/>
        public ImmutableList<IContextMenusChild> CreateContextMenus()
        {
            var builder = ImmutableList.CreateBuilder<IContextMenusChild>();
            // Each flag is checked on its own, so either group can appear without the other.
            if (_configuration.IsEnabled("SaveSlideAsTemplate"))
            {
                var buttonFactory = _extensibilityElementFactory.CreateUnsizedButtonElement<AddSlideAsTemplateSlideSorterMenuFactory>();
                var contextMenu1 = ContextMenuElement.Create(MicrosoftAgave.SlideSorterThumbnail, buttonFactory);
                var buttonFactory1 = _extensibilityElementFactory.CreateUnsizedButtonElement<AddSlideAsTemplateFrameMenuFactory>();
                // On the slide menu the separator is passed before the button, so it sits above
                // the template entry and divides it from the menu's existing items.
                var separator = MenuSeperatorElement.Create("GruntTemplatesSlideViewSeparator");
                var contextMenu2 = ContextMenuElement.Create(MicrosoftAgave.Slide, separator, buttonFactory1);
                var buttonFactory2 = _extensibilityElementFactory.CreateUnsizedButtonElement<AddSlideAsTemplateThumbnailMenuFactory>();
                var contextMenu3 = ContextMenuElement.Create(MicrosoftAgave.SlideThumbnail, buttonFactory2);
                // The list follows add order, not creation order: slide menu first, then slide
                // sorter thumbnail, then slide thumbnail.
                builder.Add(contextMenu2);
                builder.Add(contextMenu1);
                builder.Add(contextMenu3);
            }

            if (_configuration.IsEnabled("ChartConverter"))
            {
                var buttonFactory3 = _extensibilityElementFactory.CreateUnsizedButtonElement<ConvertSelectedChartConxextMenuButtonFactory>();
                var contextMenu4 = ContextMenuElement.Create(MicrosoftAgave.Chart, buttonFactory3);
                builder.Add(contextMenu4);
            }

            // With both flags disabled, the result is an empty list, not null.
            return builder.ToImmutable();
        }
    }
}
