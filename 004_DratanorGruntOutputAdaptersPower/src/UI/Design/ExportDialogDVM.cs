/*
 * Holds fixed sample values for an export dialog's properties. The folder, name and slide fields
 * all get white backgrounds, and the dialog gets sample button, file, folder and error texts. The
 * flags leave every option enabled and visible, except PDF export.
 */
namespace Dratanor.Grunt.OutputAdapters.PowerPoint.UI.Design
{
    using System.Windows.Media;

    internal class ExportDialogDVM
    {
        public Color BackgroundColorFolder { get; set; } = Colors.White;

        public Color BackgroundColorName { get; set; } = Colors.White;

        public Color BackgroundColorSlides { get; set; } = Colors.White;

        public string ButtonText { get; set; } = "Export";

        /// <summary>
        /// Sample slide selection that mixes single slide numbers and ranges, separated by commas.
        /// </summary>
        public string CustomSlides { get; set; } = "1-4, 6, 7-9";

        public string ErrorText { get; set; } = "If there's an error, we'll show it here.";

        public bool ExportCustomVisible { get; set; } = true;

        public string FileName { get; set; } = "Grunt Academy - version 18";

        public string FolderName { get; set; } = @"C:/Users/Documents/";

        public bool IsBakeGruntsChecked { get; set; } = true;

        public bool IsBakeGruntsEnabled { get; set; } = true;

        public bool IsBakeGruntsVisible { get; set; } = true;

        public bool IsButtonEnabled { get; set; } = true;

        /// <summary>
        /// Left at the default false, so PDF is the only format turned off while PowerPoint is on.
        /// </summary>
        public bool IsPdfEnabled { get; set; }

        public bool IsPptEnabled { get; set; } = true;
    }
}
