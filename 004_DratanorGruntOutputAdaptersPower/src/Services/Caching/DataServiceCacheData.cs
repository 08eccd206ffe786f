/*
 * Wraps a non-null byte array with a usage count that starts at 1. BumpUsage raises the count by
 * one and ReduceUsage lowers it by one.
 */
using System;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Services.Caching
{
    internal sealed class DataServiceCacheData
    {
        private int _usage = 0;

        internal DataServiceCacheData(byte[] data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            _usage = 1;
        }

        public byte[] Data { get; }
        public int UsageCount => _usage;

        public void BumpUsage()
        {
            _usage++;
        }

        public void ReduceUsage()
        {
            _usage--;
        }
    }
}
