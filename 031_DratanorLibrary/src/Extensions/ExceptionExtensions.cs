/*
 * Recursively unwraps an AggregateException to its first inner exception until no aggregate with
 * an inner exception remains.
 */
using System;

namespace Dratanor.Library.Extensions;

public static class ExceptionExtensions
{
    public static Exception Unpack(this Exception exception) => exception is AggregateException && exception.InnerException is not null ? exception.InnerException.Unpack() : exception;
}
