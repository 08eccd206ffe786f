/*
 * Exception with the fixed message "Data source was invalid" that carries the data error message
 * describing the problem; the error message is required, while the inner exception is passed
 * straight to the base.
 */
using System;
using Dratanor.Oak.Core.Data.Errors;

namespace Dratanor.Oak.Core.Exceptions
{
    public class InvalidDataSourceException : Exception
    {
        public InvalidDataSourceException(
            IDataErrorMessage dataErrorMessage,
            Exception          innerException)
          : base("Data source was invalid", innerException)
        {
            DataErrorMessage = dataErrorMessage ?? throw new ArgumentNullException(nameof(dataErrorMessage));
        }

        public IDataErrorMessage DataErrorMessage { get; }
    }
}
