/*
 * A disposable prepared presentation that saves a copy to an export file under an overwrite rule.
 */
using System;
using System.Windows.Media.Media3D;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public interface IExportablePresentation : IDisposable
    {
        void SaveCopyAs(IExportFile exportFile, OverwriteInstruction overwriteInstruction);
    }
}
