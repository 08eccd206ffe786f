/*
 * Request that carries a return address. Null is rejected when one is constructed. Its nested
 * serializer writes that address as member 0 and sets SkipConstructor.
 */
using System;

namespace Dratanor.Communication.Requests
{
   public class ConnectRequest : ICommunicationRequest
   {
      #region Constructors

      public ConnectRequest(string returnAddress)
      {
         ReturnAddress = returnAddress ?? throw new ArgumentNullException(nameof(returnAddress));
      }

      #endregion

      #region Properties

      public string ReturnAddress { get; }


      #endregion

      #region Inner types

      public sealed class Serializer : Dratanor.Serialization.Composites.CompositeSerializer<ConnectRequest>
      {
         #region Protected methods

         protected override void Configure()
         {
            SkipConstructor = true;

            // The name string links slot 0 to ReturnAddress, so renaming the property changes this
            // entry too.
            RegisterMember<string>(0, nameof(ReturnAddress));
         }

         #endregion
      }

      #endregion
   }
}
