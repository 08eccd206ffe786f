/*
 * Binds one PowerPoint document window to its native window, command handlers, ribbon buttons and
 * UI handler. LoadUserInterface sets up the window's interface, and the binder is disposable.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Foundation;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Grunt.OutputAdapters.PowerPoint.Ribbon;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IWindowBinder : IDisposable
    {
        /// <summary>
        /// A Maybe, so it is empty when no page binder is active in the window.
        /// </summary>
        Maybe<IPageBinder>               ActiveItem               { get; }
        IStatefulCommandHandlerContainer Commands                 { get; }
        IDocumentWindow                  DocumentWindow           { get; }
        IRibbonButtonManager             RibbonButtonManager      { get; }
        IUIHandler                       UIHandler                { get; }
        IWindow                          Window                   { get; }

        void LoadUserInterface();
    }
}
