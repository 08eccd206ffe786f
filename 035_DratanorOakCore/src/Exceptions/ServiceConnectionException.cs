/*
 * Defines the user-facing error raised when a connection to a clipboard service cannot be
 * established, with fixed text telling the user how to check and start the service.
 */
namespace Dratanor.Oak.Core.Exceptions
{
    using System;

    public sealed class ServiceConnectionException : UserViewableException
    {
        /// <summary>
        /// Passes the base class a fixed identifier, a detailed message, a short title and a false
        /// flag, and keeps the caught exception as the inner exception.
        /// </summary>
        public ServiceConnectionException(Exception inner)
            : base(Guid.Parse("E2528736-8DE8-4F9D-9FEE-E1DB5A501A84"),
                  "Grunt could not establish a connection to its clipboard service. \n\n Ensure that the service is running by opening Windows Services and locating the Dratanor Grunt service in the list. If the service is not running, start it and ensure that the Startup Type is set to Automatic.",
                  "Connection to Grunt clipboard service timed out",
                  false,
                  inner)
        { }
    }
}
