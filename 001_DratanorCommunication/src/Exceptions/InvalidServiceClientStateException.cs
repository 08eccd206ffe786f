/*
 * Exception that carries only a caller-supplied message, passed unchanged to the base Exception
 * constructor.
 */
using System;

namespace Dratanor.Communication.Exceptions
{
   public class InvalidServiceClientStateException : Exception
   {
      #region Constructors

      public InvalidServiceClientStateException(string message) : base(message)
      {

      }

      #endregion

   }
}
