namespace Dratanor.Oak.Core
{
    /// <summary>
    /// Shared data between Grunt client and server.
    /// </summary>
    public static class GruntCommunication
    {
        /// <summary>
        /// Name both the client and the server use, so changing it on one side alone breaks their
        /// link.
        /// </summary>
        public static string ServiceAddress => "Dratanor.Grunt.Service";
    }
}
