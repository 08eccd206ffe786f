/*
 * Turns an exception into log text lazily. The constructor only records the caller's UI culture
 * and sets up Lazy factories. Body and Summary build their strings on first read, which may happen
 * on another thread. Both outputs pass through TextHelper.StripFilePaths, and each falls back to
 * the plain exception text if formatting throws.
 */
using System;
using System.Globalization;
using System.Threading;
using Dratanor.Logging.Helpers;

namespace Dratanor.Logging.LogEntries
{
    public class ExceptionLogEntry : ILogEntry
    {
        public ExceptionLogEntry(Exception exp)
        {
            var localCulture = Thread.CurrentThread.CurrentUICulture;
            // Lazy's default mode runs each factory at most once across threads and caches the
            // string for later reads.
            _body = new Lazy<string>(() => ExceptionToBody(exp, localCulture));
            _summary = new Lazy<string>(() => ExceptionToSummary(exp, localCulture)); 
        }

        private readonly Lazy<string> _body;
        private readonly Lazy<string> _summary;

        public string Body => _body.Value;

        public string Summary => _summary.Value;

        private static string ExceptionToBody(Exception exception, CultureInfo capturedCulture)
        {
            try
            {
                var body =
                    $"{exception.GetType()}: {(ExtractExceptionMessage(exception, capturedCulture))}";
                // Recurses through the InnerException chain, giving e.g. "System.X: outer --->
                // System.Y: inner", then the inner trace, the end marker line and finally the
                // outer trace.
                if (exception.InnerException != null) 
                    body += " ---> " + ExceptionToBody(exception.InnerException, capturedCulture)
                            + Environment.NewLine
                            + "   --- End of inner exception stack trace ---";

                body += Environment.NewLine + (exception.StackTrace?.ToString() ?? "");
                return TextHelper.StripFilePaths(body);
            }
            catch
            {
                //Silently ignore the exception, we cannot always determine the message.
                return exception.ToString();
            }
        }

        private static string ExceptionToSummary(Exception exception, CultureInfo capturedCulture)
        {
            try
            {
                var body = ExtractExceptionMessage(exception, capturedCulture);
                // Produces e.g. "[System.IO.IOException] message".
                return TextHelper.StripFilePaths($"[{exception.GetType().FullName}] {body}");
            }
            catch
            {
                //Silently ignore the exception, we cannot always determine the message.
                return exception.Message;
            }
        }

        private static string ExtractExceptionMessage(Exception exception, CultureInfo capturedCulture)
        {
            return exception.Message;
        }

        public override string ToString() => Body;
    }
}
