/*
 * Defines a toolbox editor contract for FontFamilyKey values that also exposes a font gallery view
 * model and the selected typeface reference.
 */
using Dratanor.Oak.Core;
using Dratanor.Oak.Core.OptionProviders;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Windows.Input;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
   public interface IToolboxTypefaceContext
      :
      IToolboxEditorContext<FontFamilyKey>,
      IToolboxControlState,
      INotifyPropertyChanged
   {
      FontGalleryVM FontGalleryVM { get; }
      /// <summary>
      /// Settable, unlike the other members, so the command is assigned from outside the context.
      /// </summary>
      ICommand ClosePopupCommand { get; set; }
      IFontFamilyReference SelectedTypeface { get; }
   }
}
