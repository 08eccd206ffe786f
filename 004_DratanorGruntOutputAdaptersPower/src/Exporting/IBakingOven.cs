/*
 * Bakes a whole presentation and reports progress to the supplied progress recording.
 */
using System.Collections.Immutable;
using System.Windows;
using Dratanor.Analytics;
using Dratanor.Foundation;
using Dratanor.Library.Geometry;
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.PowerPoint.Augmentation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public interface IBakingOven
    {
        void BakePresentation(IPresentation presentation, IProgressRecording progress);
    }
}
