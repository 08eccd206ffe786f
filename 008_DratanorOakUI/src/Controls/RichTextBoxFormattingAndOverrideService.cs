/*
 * Exposes the text formatting values of an underlying formatting service, together with one
 * locally held flag per attribute that marks whether that attribute is overridden. Each formatting
 * value getter and setter passes straight through to FormattingService. The flags live here and
 * raise PropertyChanged only when their value actually changes. Whenever the label edit service
 * reports that an edit has started, all seven flags are reloaded from that edit operation's editor
 * overrides. Change notifications from the formatting service are re-raised through this object's
 * event, and Dispose detaches both the edit subscription and that handler.
 */
using System;
using System.ComponentModel;
using System.Reactive.Disposables;
using Dratanor.Elements.Text;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.UI;
using Dratanor.Oak.UI.Behaviors;
using Dratanor.Oak.UI.EventArguments;

namespace Dratanor.Oak.UI.Controls
{
    public sealed class RichTextBoxFormattingAndOverrideService : ITextFormattingAndOverrideService, IDisposable
    {
        /// <summary>
        /// Holds the subscription to edit starts so that Dispose can end it.
        /// </summary>
        private readonly ICancelable _subscription;

        public RichTextBoxFormattingAndOverrideService(ILabelEditService labelEditService, ITextContentFormattingService formattingService)
        {
            FormattingService = formattingService;
            FormattingService.PropertyChanged += FormattingService_PropertyChanged;
            // The handler is attached before the subscription is created, and Dispose undoes both.
            // Until then, the formatting service's event holds a reference to this object.
            _subscription = StableCompositeDisposable.Create(EventObservable.From<ILabelEditService, StartLabelEditEventArgs>(labelEditService.EditStarted).Subscribe(OnEditStarted));
        }

        /// <summary>
        /// Assigned once in the constructor. Every formatting value property reads and writes
        /// through it, so this object stores no formatting values of its own.
        /// </summary>
        public ITextContentFormattingService FormattingService { get; }

        #region BaselineAlignment

        /// <summary>
        /// The overridden flags start false and change only through their setters, either directly
        /// or through OnEditStarted.
        /// </summary>
        private bool _baselineOverriden;

        public bool BaselineAlignmentOverriden
        {
            get { return _baselineOverriden; }
            set
            {
                // Because of this equality check, setting a flag to its current value raises no
                // notification. Every flag below follows the same pattern.
                if (_baselineOverriden == value) return;
                _baselineOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BaselineAlignmentOverriden)));
            }
        }

        public BaselineAlignment? BaselineAlignment
        {
            get { return FormattingService.BaselineAlignment; }
            set { FormattingService.BaselineAlignment = value; }
        }
        #endregion

        #region Bold

        private bool _boldOverriden;

        public bool BoldOverriden
        {
            get { return _boldOverriden; }
            set
            {
                if (_boldOverriden == value) return;
                _boldOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(BoldOverriden)));
            }
        }

        public bool? Bold
        {
            get { return FormattingService.Bold; }
            set { FormattingService.Bold = value; }
        }
        #endregion

        #region FontFamily

        private bool _fontFamilyOverriden;

        public bool FontFamilyOverriden
        {
            get { return _fontFamilyOverriden; }
            set
            {
                if (_fontFamilyOverriden == value) return;
                _fontFamilyOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontFamilyOverriden)));
            }
        }

        public Maybe<ImmutableFontFamily> FontFamily
        {
            get { return FormattingService.FontFamily; }
            set { FormattingService.FontFamily = value; }
        }
        #endregion

        #region FontSize

        private bool _fontSizeOverriden;

        public bool FontSizeOverriden
        {
            get { return _fontSizeOverriden; }
            set
            {
                if (_fontSizeOverriden == value) return;
                _fontSizeOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(FontSizeOverriden)));
            }
        }

        public double? FontSize
        {
            get { return FormattingService.FontSize; }
            set { FormattingService.FontSize = value; }
        }
        #endregion

        #region Foreground

        private bool _foregroundOverriden;

        public bool ForegroundOverriden
        {
            get { return _foregroundOverriden; }
            set
            {
                if (_foregroundOverriden == value) return;
                _foregroundOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ForegroundOverriden)));
            }
        }

        public IColorPointer Foreground
        {
            get { return FormattingService.Foreground; }
            set { FormattingService.Foreground = value; }
        }
        #endregion

        #region Italic

        private bool _italicOverriden;

        public bool ItalicOverriden
        {
            get { return _italicOverriden; }
            set
            {
                if (_italicOverriden == value) return;
                _italicOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ItalicOverriden)));
            }
        }

        public bool? Italic
        {
            get { return FormattingService.Italic; }
            set { FormattingService.Italic = value; }
        }
        #endregion

        #region Underline

        private bool _underlineOverriden;

        public bool UnderlineOverriden
        {
            get { return _underlineOverriden; }
            set
            {
                if (_underlineOverriden == value) return;
                _underlineOverriden = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(UnderlineOverriden)));
            }
        }

        public bool? Underline
        {
            get { return FormattingService.Underline; }
            set { FormattingService.Underline = value; }
        }
        #endregion

        private void FormattingService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The sender and args are passed on unchanged, so listeners see the formatting
            // service, not this object, as the sender.
            PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Raised with this object as sender for flag changes, and with the formatting service as
        /// sender for forwarded formatting changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies every flag from the new edit's overrides. Each assignment notifies separately, in
        /// this order, and only for flags whose value differs from the previous one.
        /// </summary>
        private void OnEditStarted(StartLabelEditEventArgs args)
        {
            BoldOverriden = args.LabelEditOperation.EditorOverrides.BoldOverriden;
            ItalicOverriden = args.LabelEditOperation.EditorOverrides.ItalicOverriden;
            FontSizeOverriden = args.LabelEditOperation.EditorOverrides.FontSizeOverriden;
            UnderlineOverriden = args.LabelEditOperation.EditorOverrides.UnderlineOverriden;
            FontFamilyOverriden = args.LabelEditOperation.EditorOverrides.FontFamilyOverriden;
            ForegroundOverriden = args.LabelEditOperation.EditorOverrides.ForegroundOverriden;
            BaselineAlignmentOverriden = args.LabelEditOperation.EditorOverrides.BaselineAlignmentOverriden;
        }

        public void Dispose()
        {
            _subscription.Dispose();
            // After this, changes are no longer forwarded. The formatting service itself is not
            // disposed here.
            FormattingService.PropertyChanged -= FormattingService_PropertyChanged;
        }
    }
}
