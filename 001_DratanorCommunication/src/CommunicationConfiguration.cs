/*
 * Timeout constants shared by clients, servers and connection setup.
 */
namespace Dratanor.Communication
{
   public static class CommunicationConfiguration
   {
      #region Constants

      public const int DefaultClientTimeout = 3000;

      public const int DefaultServerTimeout = 1500;

      /// <summary>
      /// Evaluates to 2350, which is the 1500 of the default server timeout plus 850.
      /// </summary>
      public const int ServiceServerTimeout = 1500 + 850;

      public const int ConnectTimeout = 400;

      #endregion
   }
}
