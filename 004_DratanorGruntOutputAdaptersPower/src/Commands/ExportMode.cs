/*
 * Lists which slides an export covers; each Description attribute gives the display text for its
 * choice.
 */
using System.ComponentModel;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Commands
{
    public enum ExportMode
    {
        [Description("Current slide")]
        CurrentSlide,

        [Description("Selected slides")]
        SelectedSlides,

        [Description("Presentation")]
        Presentation,

        [Description("Custom")]
        Custom
    }
}
