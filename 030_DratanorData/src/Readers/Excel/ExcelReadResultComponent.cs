/*
 * Holds the outcome of reading one Excel range request: either the RawData that was read or the
 * exception that stopped the read, together with the request component it answers. The constructor
 * is private, so instances come only from FromError or FromSuccess. Each factory fills exactly one
 * of Data and Exception and rejects a null for it, so IsFaulted is true exactly when Data is null.
 */
namespace Dratanor.Data.Readers.Excel
{
    using System;

    using Dratanor.Data.Infrastructure;

    /// <summary>
    /// This is a (successfully or unsuccessfully executed) <see cref="IExcelReadResultComponent"/>; the output of
    /// a worker instance reading a Excel-based range
    /// </summary>
    internal sealed class ExcelReadResultComponent : IExcelReadResultComponent
    {
        private ExcelReadResultComponent(RawData<ContentCell> data, Exception exception, IExcelReadRequestComponent source)
        {
            this.Data = data;
            this.Exception = exception;
            this.Source = source;
        }

        /// <inheritdoc/>
        public RawData<ContentCell> Data { get; }

        /// <inheritdoc/>
        public Exception Exception { get; }

        /// <inheritdoc/>
        public bool IsFaulted => this.Exception != null;

        /// <inheritdoc/>
        public IExcelReadRequestComponent Source { get; }

        /// <summary>
        /// Builds a faulted instance
        /// </summary>
        public static ExcelReadResultComponent FromError(Exception exception, IExcelReadRequestComponent source)
        {
            if (exception == null)
            {
                throw new ArgumentNullException(nameof(exception));
            }

            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Data stays null for a faulted result. ExcelReadResult.FromError builds one of these
            // for each request component, all sharing the same exception.
            var result = new ExcelReadResultComponent(null, exception, source);
            return result;
        }

        /// <summary>
        /// Builds a result instance
        /// </summary>
        public static ExcelReadResultComponent FromSuccess(RawData<ContentCell> data, IExcelReadRequestComponent source)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            // Exception is null here, which keeps IsFaulted false.
            var result = new ExcelReadResultComponent(data, null, source);
            return result;
        }
    }
}
