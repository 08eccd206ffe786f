/*
 * Factory helpers that build exception objects without throwing them, so callers write throw
 * ExceptionBuilder.Method(...) and keep messages in one place. ArgumentCannotBeNegative formats
 * its message template through ExpandString.
 */
using System;

namespace Dratanor.Library
{
    internal static class ExceptionBuilder
    {
        internal static ArgumentException _Argument(string error)
        {
            return new ArgumentException(error);
        }

        internal static ArgumentException _Argument(string error, Exception innerException)
        {
            return new ArgumentException(error, innerException);
        }

        public static Exception ArgumentCannotBeNegative(string argument, int value)
        {
            // Example: ("count", -3) yields "The argument count must be larger than or equal to 0,
            // but it was -3"; the declared return type is Exception, though the object is an
            // ArgumentException.
            return _Argument(ExpandString(ex_ArgumentCannotBeNegative, new object[2] { argument, value }));
        }

        internal static ArgumentException _Argument(string paramName, string error)
        {
            return new ArgumentException(error);
        }

        internal static ArgumentOutOfRangeException _ArgumentOutOfRange(string paramName, string msg)
        {
            return new ArgumentOutOfRangeException(paramName, msg);
        }

        private const string ex_ArgumentCannotBeNegative = "The argument {0} must be larger than or equal to 0, but it was {1}";

        private static ArgumentNullException _ArgumentNull(string paramName, string msg)
        {
            return new ArgumentNullException(paramName, msg);
        }

        private static IndexOutOfRangeException _IndexOutOfRange(string error)
        {
            return new IndexOutOfRangeException(error);
        }

        private static InvalidOperationException _InvalidOperation(string error)
        {
            return new InvalidOperationException(error);
        }

        private static string ExpandString(string exceptionString, params object[] args)
        {
            // string.Format uses the current culture, so the value follows local number
            // formatting; a template with more placeholders than args throws FormatException.
            return string.Format(exceptionString, args);
        }
    }
}
