/*
 * Formats a number as a date: the double is read as an OLE Automation date, combined with the
 * stored date format and rendered through the date text renderer. Equality and hashing depend only
 * on that format, so two instances with equal formats compare equal.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.TextRendering;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ForceDateNumberFormat : INumberFormat
    {
        private readonly DateTimeInvariantFormat _dateFormat;

        public ForceDateNumberFormat(DateTimeInvariantFormat dateFormat)
        {
            _dateFormat = dateFormat;
        }

        public override bool Equals(object obj)
        {
            return obj is ForceDateNumberFormat format &&
                   _dateFormat.Equals(format._dateFormat);
        }

        public override int GetHashCode()
        {
            return 1545677537 + _dateFormat.GetHashCode();
        }

        /// <summary>
        /// DateTime.FromOADate counts days from 30 December 1899, so 1.5 becomes 31 December 1899
        /// at 12:00; values outside its supported range throw ArgumentException.
        /// </summary>
        public string ToString(double value, System.Globalization.CultureInfo culture)
        {
            var dateTime = new DateTimeInvariant(DateTime.FromOADate(value), _dateFormat);
            return new DateTimeInvariantTextRenderer().Render(dateTime, culture);
        }
    }
}
