/*
 * Adapts a core font object to the IFont interface, reading each property on demand from the
 * wrapped _coreFont with no caching. Most getters load the value as dynamic and turn a DBNull
 * result into null or Maybe.Empty; otherwise they convert the value to the declared type at
 * runtime. Subscript and Superscript work differently: they map any non-boolean value to Partial,
 * and a boolean to None or Complete.
 */
using System;
using Dratanor.Foundation;
using Dratanor.Office.Augmentation.Types;

namespace Dratanor.Excel.Augmentation
{
    internal sealed class Font : IFont
    {
        private readonly Dratanor.Excel.IFont _coreFont;

        public Font(Dratanor.Excel.IFont coreFont)
        {
            _coreFont = coreFont;
        }

        public OfficeRGB? Color
        {
            get
            {
                dynamic color = _coreFont.Color;
                // DBNull is checked first because it could not pass the int cast below; any other
                // value is handed to FromBGR, which reads the integer in BGR byte order.
                if (Convert.IsDBNull(color))
                {
                    return null;
                }

                return OfficeRGB.FromBGR((int)color);
            }
        }

        public Maybe<string> FontFamily
        {
            get
            {
                dynamic name = _coreFont.Name;
                if (Convert.IsDBNull(name))
                {
                    return Maybe<string>.Empty;
                }

                // The dynamic name is bound to the Maybe constructor at runtime, so its actual
                // runtime type decides whether this call succeeds.
                return new Maybe<string>(name);
            }
        }

        public bool? IsBold
        {
            get
            {
                dynamic bold = _coreFont.Bold;
                if (Convert.IsDBNull(bold))
                {
                    return null;
                }

                // Returning the dynamic value converts it to bool? at runtime, so a value that is
                // neither DBNull nor boolean fails here rather than at the caller.
                return bold;
            }
        }

        public bool? IsItalic
        {
            get
            {
                dynamic italic = _coreFont.Italic;
                if (Convert.IsDBNull(italic))
                {
                    return null;
                }

                return italic;
            }
        }

        public double? Size
        {
            get
            {
                dynamic size = _coreFont.Size;
                if (Convert.IsDBNull(size))
                {
                    return null;
                }

                return size;
            }
        }

        public Subscript Subscript
        {
            get
            {
                object retVal = _coreFont.Subscript;
                // Any value that is not a bool, DBNull included, is reported as Partial instead of
                // null, unlike the other getters.
                if (!(retVal is bool))
                {
                    return Subscript.Partial;
                }

                if ((bool)retVal == false)
                {
                    return Subscript.None;
                }

                return Subscript.Complete;
            }
        }

        public Superscript Superscript
        {
            get
            {
                object retVal = _coreFont.Superscript;
                if (!(retVal is bool))
                {
                    return Superscript.Partial;
                }

                if ((bool)retVal == false)
                {
                    return Superscript.None;
                }

                return Superscript.Complete;
            }
        }

        public UnderlineStyle? UnderlineStyle
        {
            get
            {
                dynamic underline = _coreFont.Underline;
                if (Convert.IsDBNull(underline))
                {
                    return null;
                }

                // The raw integer is cast straight to UnderlineStyle, so the enum members must
                // share the core font's numeric values; an unknown number still casts without
                // error.
                return (UnderlineStyle)underline;
            }
        }
    }
}
