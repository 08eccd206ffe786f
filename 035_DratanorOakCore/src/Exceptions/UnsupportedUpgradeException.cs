/*
 * Parameterless exception carrying no message or inner exception of its own.
 */
using System;

namespace Dratanor.Oak.Core.Exceptions
{
    public class UnsupportedUpgradeException : Exception
    {
        public UnsupportedUpgradeException()
            : base()
        {
        }
    }
}
