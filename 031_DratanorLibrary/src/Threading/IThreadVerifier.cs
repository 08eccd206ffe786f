/*
 * Defines one parameterless, void VerifyAccess check for implementations to supply.
 */
namespace Dratanor.Library.Threading {
    public interface IThreadVerifier {
        void VerifyAccess ();
    }
}
