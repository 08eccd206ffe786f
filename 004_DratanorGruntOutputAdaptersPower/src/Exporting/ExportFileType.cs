/*
 * A single export file type, plus a flags form that allows PowerPoint and PDF together (value 3).
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Exporting
{
    public enum ExportFileType
    {
        PowerPoint,
        PDF
    }

    [Flags]
    public enum ExportFormat
    {
        PowerPoint = 1 << 0,
        PDF = 1 << 1
    }
}
