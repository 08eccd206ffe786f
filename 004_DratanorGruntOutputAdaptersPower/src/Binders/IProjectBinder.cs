/*
 * Ties a document-model project to a PowerPoint presentation. It exposes the page binders and a
 * resolver for page and object binders, and accepts slides inserted from Grunt with a known page
 * key. It is disposable.
 */
using Dratanor.PowerPoint.Augmentation;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Templating;
using System.Collections.Generic;
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Binders;

public interface IProjectBinder : IDisposable
{
    IBinderResolver BinderResolver { get; }
    IEnumerable<IPageBinder> PageBinders { get; }
    IPresentation Presentation { get; }
    Project Project { get; }
        
    void InsertNewSlideFromGrunt(ISlide slide, PageKey pageKey);
}
