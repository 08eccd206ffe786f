/*
 * Wraps another tag adapter so that values longer than maxSize are spread over several tags. A
 * long value gets a "-count-" header and is cut into pieces of at most maxSize characters, stored
 * under key, key-1, key-2 and so on. Reads detect the header on the value under key, fetch the
 * remaining pieces and join them.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using Dratanor.Foundation;

namespace Dratanor.Grunt.OutputAdapters.PowerPoint.Serialization
{
    public sealed class ChunkedTagAdapter : ITagAdapter
    {
        private readonly ITagAdapter _inner;
        private readonly int _maxSize;

        public ChunkedTagAdapter(ITagAdapter inner, int maxSize)
        {
            _inner = inner ?? throw new ArgumentNullException(nameof(inner));
            _maxSize = maxSize;
        }

        /// <summary>
        /// The header's length depends on how many digits the count has, so each digit count d from
        /// 1 is tried until ceil((length + 2 + d) / maxSize) has d digits. Take maxSize 10 and a
        /// 95-character value: d = 1 gives 10 chunks, which has two digits. d = 2 gives ceil(99 /
        /// 10) = 10, which matches.
        /// </summary>
        private int CalculateChunkCount(string value)
        {
            return Enumerable.Range(1, int.MaxValue)
                .Select(numberOfDigits => (numberOfDigits, count: (int) Math.Ceiling((value.Length + 2 + numberOfDigits) / (double) _maxSize)))
                .Where(x => NumberOfDigits(x.count) == x.numberOfDigits)
                .Select(x => x.count)
                .First();
        }

        private string GetValueWithChunks(string key, string result)
        {
            if (HasChunkedHeader(result))
            {
                var chunkCountString = result
                    .Skip(1)
                    .TakeWhile(x => x != '-')
                    .ToArray()
                    .Pipe(x => new string(x));

                // A dash-prefixed value whose header is not a number is returned as stored.
                if (!int.TryParse(chunkCountString, out var chunkCount))
                {
                    return result;
                }

                // Pieces 1 to count - 1 are read by key. The first piece goes in front after the
                // leading dash, digits and second dash are dropped.
                result = Enumerable.Range(1, chunkCount - 1)
                    .Select(i => $"{key}-{i}")
                    .Select(k => _inner.GetValue(k))
                    .Prepend(result.Substring(chunkCountString.Length + 2))
                    .Pipe(string.Concat);
            }

            return result;
        }

        private bool HasChunkedHeader(string value)
        {
            return value.Length > 2 && value[0] == '-';
        }

        private int NumberOfDigits(int number)
        {
            return (int) Math.Floor(Math.Log10(number)) + 1;
        }

        public string GetValue(string key)
        {
            string result = _inner.GetValue(key);
            result = GetValueWithChunks(key, result);
            return result;
        }

        public IObservable<string> Observe(string key)
        {
            // Only the base key is observed; the other pieces are read with GetValue when it
            // emits.
            var result = _inner.Observe(key)
                .Select(x => GetValueWithChunks(key, x));
            return result;
        }

        public void SetValue(string key, string value)
        {
            // Short values are stored without a header, unless they could be read back as
            // chunked because they start with '-'.
            if (value.Length <= _maxSize && !HasChunkedHeader(value))
            {
                _inner.SetValue(key, value);
                return;
            }

            var chunkCount = CalculateChunkCount(value);

            var chunkedValue = $"-{chunkCount}-{value}";

            var chunkKeys = Enumerable.Range(0, chunkCount)
                .Select(index => index == 0
                    ? key
                    : $"{key}-{index}")
                .GetEnumerator();
            // The count covers header plus value, so keys and content run out together.
            while (chunkedValue.Length > 0 && chunkKeys.MoveNext())
            {
                var chunkKey = chunkKeys.Current;
                var valueLength = Math.Min(chunkedValue.Length, _maxSize);

                var valueChunk = chunkedValue.Substring(0, valueLength);
                _inner.SetValue(chunkKey, valueChunk);
                chunkedValue = chunkedValue.Substring(valueLength);
            }
        }
    }
}
