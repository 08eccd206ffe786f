using Dratanor.Office.Exceptions;
using System;
using System.Runtime.InteropServices;

namespace Dratanor.Office
{
    /// <summary>
    /// Turns the errors that calls into the host raise into the exceptions the wrappers promise:
    /// a vanished object, a missing item or an unavailable member. Any other error is returned as it
    /// is.
    /// </summary>
    public static class ExceptionWrapper
    {
        private const int RPC_E_DISCONNECTED = unchecked((int)0x80010108);
        private const int RPC_E_SERVER_DIED_DNE = unchecked((int)0x80010012);
        private const int RPC_S_SERVER_UNAVAILABLE = unchecked((int)0x800706BA);
        private const int ObjectDoesNotExist = unchecked((int)0x80048240);
        private const int DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003);
        private const int DISP_E_BADINDEX = unchecked((int)0x8002000B);
        private const int TYPE_E_ELEMENTNOTFOUND = unchecked((int)0x8002802B);

        public static Exception WrapException(this Exception exception)
        {
            if (exception is InvalidComObjectException)
                return new InvalidObjectException(exception);

            if (!(exception is COMException comException))
                return exception;

            switch (comException.ErrorCode)
            {
                case RPC_E_DISCONNECTED:
                case RPC_E_SERVER_DIED_DNE:
                case RPC_S_SERVER_UNAVAILABLE:
                case ObjectDoesNotExist:
                    return new InvalidObjectException(exception);
                case DISP_E_MEMBERNOTFOUND:
                    return new MemberNotAvailableException(exception);
                case DISP_E_BADINDEX:
                case TYPE_E_ELEMENTNOTFOUND:
                    return new ResourceNotFoundException(exception);
                default:
                    return exception;
            }
        }
    }
}
