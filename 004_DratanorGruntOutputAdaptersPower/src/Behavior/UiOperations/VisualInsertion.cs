using System;
using System.Runtime.CompilerServices;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.DocumentModel.Templating;
using Dratanor.PowerPoint.Augmentation;
using IConfiguration = Dratanor.Oak.Core.Configuration.IConfiguration;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Behavior.UiOperations
{
    /// <summary>
    /// Where a new page object from the ribbon goes. With visual insertion on (the runtime switch
    /// "VisualPageObjectInsertion" that the Visual Insertion toggle shows) the user first picks its
    /// position and size on the slide's overlay, snapping into placeholders; the default size is
    /// the half-slide box the placement would give. Otherwise the position stays empty and the
    /// placement chooses it.
    /// </summary>
    public static class VisualInsertion
    {
        public static void Place(IUIHandler uiHandler, IConfiguration configuration, IDocumentWindow documentWindow, Action<IPositionDefinition> insert)
        {
            if (configuration.IsEnabled("VisualPageObjectInsertion"))
            {
                Pick(uiHandler, documentWindow.Presentation.PageSetup, insert);
            }
            else
            {
                insert(EmptyPositionDefinition.Create());
            }
        }

        // Kept apart, as the pick's size is the interface's own (WPF) type.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Pick(IUIHandler uiHandler, IPageSetup pageSetup, Action<IPositionDefinition> insert) =>
            uiHandler.Execute(new PickInsertionPositionUIOperation((_, position) => insert(position),
                new System.Windows.Size(pageSetup.SlideWidth / 2d, pageSetup.SlideHeight / 2d)));
    }
}
