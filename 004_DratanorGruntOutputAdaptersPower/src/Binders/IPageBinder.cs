/*
 * Links a document-model page to its PowerPoint slide, holds the binders for that page's objects,
 * and raises PageChanged when the page changes.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Events;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders
{
    public interface IPageBinder
    {
        IBinderCollection<IPageObjectBinder> PageObjectBinders { get; }
        Page Page { get; }
        ISlide Slide { get; }

        IEvent<IPageBinder, EventArgs> PageChanged { get; }
    }
}
