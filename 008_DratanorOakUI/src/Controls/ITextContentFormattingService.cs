/*
 * Declares two text formatting contracts. ITextContentFormattingService exposes foreground, font
 * family, size, bold, italic, underline and baseline alignment. The font family is a Maybe and the
 * other value types are nullable, so each property can be left without a value.
 * ITextFormattingAndOverrideService pairs each of these properties with an Overriden flag. It also
 * exposes the underlying ITextContentFormattingService.
 */
using System.ComponentModel;
using Dratanor.Elements.Text;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.UI.Controls
{
    public interface ITextContentFormattingService : INotifyPropertyChanged
    {
        IColorPointer Foreground { get; set; }
        Maybe<ImmutableFontFamily> FontFamily { get; set; }
        double? FontSize { get; set; }
        bool? Bold { get; set; }
        bool? Italic { get; set; }
        bool? Underline { get; set; }
        BaselineAlignment? BaselineAlignment { get; set; }
    }

    /// <summary>
    /// This interface declares PropertyChanged directly and does not extend INotifyPropertyChanged
    /// as the interface above does.
    /// </summary>
    public interface ITextFormattingAndOverrideService
    {
        event PropertyChangedEventHandler PropertyChanged;

        IColorPointer Foreground { get; set; }

        /// <summary>
        /// Each formatting property has a bool Overriden companion that can be set on its own.
        /// </summary>
        bool ForegroundOverriden { get; set; }

        Maybe<ImmutableFontFamily> FontFamily { get; set; }

        bool FontFamilyOverriden { get; set; }

        double? FontSize { get; set; }

        bool FontSizeOverriden { get; set; }

        bool? Bold { get; set; }

        bool BoldOverriden { get; set; }

        bool? Italic { get; set; }

        bool ItalicOverriden { get; set; }

        bool? Underline { get; set; }

        bool UnderlineOverriden { get; set; }

        BaselineAlignment? BaselineAlignment { get; set; }

        bool BaselineAlignmentOverriden { get; set; }

        ITextContentFormattingService FormattingService { get; }
    }
}
