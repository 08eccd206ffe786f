/*
 * Builds each window binder inside its own SimpleInjector scope and ties that scope's lifetime to
 * the binder's removal from the window binder manager.
 */
using Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;
using Dratanor.Office;
using SimpleInjector;
using System;
using System.Reactive.Linq;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint
{
    public class ScopedWindowBinderFactory : IWindowBinderFactory
    {
        private readonly Container _container;
        private readonly IWindowBinderManager _windowBinderManager;

        public ScopedWindowBinderFactory(Container container, IWindowBinderManager windowBinderManager)
        {
            _container = container;
            _windowBinderManager = windowBinderManager;
        }

        public IWindowBinder Create(Oak.Core.ISession session,
                                    IProjectBinder projectBinder,
                                    Dratanor.PowerPoint.Augmentation.IDocumentWindow documentWindow,
                                    Oak.Core.Storage.IProjectLocationResolver projectLocationResolver, 
                                    INativeFinder nativeFinder, 
                                    Oak.Core.DocumentModel.IPageNameService slideNameService)
        {
            var scope = new Scope(_container);
            // The caller's session, binders, window and services are stored as items of this scope
            // under their type before the binder is resolved from it.
            scope.SetItem(typeof(Oak.Core.ISession), session);
            scope.SetItem(typeof(IProjectBinder), projectBinder);
            scope.SetItem(typeof(Dratanor.PowerPoint.Augmentation.IDocumentWindow), documentWindow);
            scope.SetItem(typeof(Oak.Core.Storage.IProjectLocationResolver), projectLocationResolver);
            scope.SetItem(typeof(INativeFinder), nativeFinder);
            scope.SetItem(typeof(Oak.Core.DocumentModel.IPageNameService), slideNameService);
            // The binder is resolved only after every item is set, so all six are already in the
            // scope when it is built.
            var wb = scope.GetInstance<IWindowBinder>();

            // The scope is disposed the first time the manager reports this exact binder as
            // removed, and Take(1) then ends the subscription. If that removal never happens, the
            // scope and whatever it holds stay alive.
            _windowBinderManager
                .WindowBinderRemoved
                .Where(x => x == wb)
                .Take(1)
                .Subscribe(x => scope.Dispose());

            return wb;
        }
    }
}
