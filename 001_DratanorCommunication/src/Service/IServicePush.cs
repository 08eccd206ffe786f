namespace Dratanor.Communication.Service
{
   /// <summary>
   /// A one-way notification that a service client pushes to the others.
   /// </summary>
   public interface IServicePush
   {
   }
}
