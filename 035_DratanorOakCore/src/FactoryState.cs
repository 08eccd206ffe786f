namespace Dratanor.Oak.Core
{
    using Dratanor.Events;
    using Dratanor.Events.Arguments;

    /// <summary>
    /// Int enumeration that defines the startup state of the OAK engine
    /// </summary>
    public enum FactoryState
    {
        /// <summary>
        /// Define that the application has were started to create a completely new document
        /// </summary>
        CreateNew,

        /// <summary>
        /// Define that the application were started to open a stored (file) document
        /// </summary>
        OpenDeserialized,
    }
}
