/*
 * Translates between the core fill format's visible flag, fill type, colors and transparency and
 * the augmented brush types. Reading FillBrush returns Brushes.None or builds a new
 * SolidColorBrush or PatternBrush from the current core state. Writing it copies the brush's
 * fields back onto the core fill. SetBackgroundImage bypasses brushes and loads a picture into the
 * fill.
 */
using System;
using Dratanor.Office;
using Dratanor.Office.Augmentation;
using Dratanor.Office.Augmentation.Types;
using Dratanor.PowerPoint;
using FillType = Dratanor.Office.FillType;


#pragma warning disable 1591


namespace Dratanor.PowerPoint.Augmentation
{
	sealed class FillFormat : IFillFormat
	{
        private readonly PowerPoint.IFillFormat _coreFillFormat;

        internal FillFormat(PowerPoint.IFillFormat coreFillFormat)
        {
            _coreFillFormat = coreFillFormat;
        }

        public IFillBrush FillBrush
        {
            get => GetFillBrushCore();
            set => SetFill(value);
        }

        private IFillBrush CreatePatternBrush()
        {
	        var transparency = _coreFillFormat.Transparency;
	        var pattern      = _coreFillFormat.Pattern;
	        var foreColor    = OfficeRGB.FromBGR(_coreFillFormat.ForeColor.BGR);
	        var backColor    = OfficeRGB.FromBGR(_coreFillFormat.BackColor.BGR);
	        return new PatternBrush(pattern, foreColor, backColor, transparency);
        }

        private IFillBrush CreateSolidBrush()
        {
	        // Uses the core's current transparency. The parameterless call in GetFillBrushCore
	        // binds to this overload rather than to the one with the optional parameter below.
	        return CreateSolidBrush(_coreFillFormat.Transparency);
        }

        private IFillBrush CreateSolidBrush(float transparency = 0.0f)
        {
	        return SolidColorBrush.FromRGBT(OfficeRGB.FromBGR(_coreFillFormat.ForeColor.BGR), transparency);
        }

        private IFillBrush GetFillBrushCore()
        {
			if (!_coreFillFormat.Visible)
				return Brushes.None;

			switch (_coreFillFormat.Type)
			{
				// A mixed fill is reported as a fully opaque solid of the core fore color. Fill
				// types other than these three fall through to no brush.
				case FillType.Mixed:
					return CreateSolidBrush(0.0f);
				case FillType.Solid:
					return CreateSolidBrush();
				case FillType.Pattern:
					return CreatePatternBrush();
			}

			return Brushes.None;
        }

        private void SetFill(IFillBrush fillBrush)
        {
	        // A brush type that matches no case leaves the core fill unchanged.
	        switch (fillBrush)
	        {
		        case SolidColorBrush brush:
			        _coreFillFormat.Visible            = true;
			        _coreFillFormat.ForeColor.BGR      = brush.Color.Bgr;
			        _coreFillFormat.Transparency = brush.Transparency;
			        break;
		        case PatternBrush brush:
			        _coreFillFormat.Visible = true;
			        _coreFillFormat.Patterned(brush.Pattern);
			        _coreFillFormat.ForeColor.BGR = brush.ForeColor.Bgr;
			        _coreFillFormat.BackColor.BGR = brush.BackColor.Bgr;
			        _coreFillFormat.Transparency  = brush.Transparency;
			        break;
		        case NoneBrush _:
			        SetNone();
			        break;
	        }
        }

        private void SetNone()
        {
	        _coreFillFormat.Visible = false;
        }

        internal void SetBackgroundImage(string imagePath)
        {
			_coreFillFormat.Visible = true;
            // Transparency is reset so that an earlier translucent fill does not carry over to the
            // picture.
            _coreFillFormat.Transparency = 0;
            _coreFillFormat.UserPicture(imagePath);
        }
    }
}
