/*
 * Static string utilities. They join a list while factoring out a shared leading word, parse
 * comma- or semicolon-separated numbers and ranges into a sorted sequence without repeats, and
 * pluralize English words by their endings. Only NaturalJoin uses the private helpers: it calls
 * ExtractCommonStart, which relies on FirstWord, and then NaturalJoinCore.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Library.Helpers
{
    /// <summary>
    /// Provides helper methods for manipulating strings.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// Joins the provided values as a natural list, with a comma between the first items, and "and" between the last two values.
        /// </summary>
        /// <returns>The provided values, joined naturally using a comma and the word "and".</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static string NaturalJoin(IEnumerable<string> values)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // The values are copied once into an immutable array, so the input sequence is
            // enumerated a single time.
            var array = values.ToImmutableArray();
            if (array.Length == 0)
            {
                return "";
            }
            if (array.Length == 1)
            {
                return array[0];
            }

            // If every value starts with the same word, that word is written once in front: "red
            // apple", "red pear", "red plum" give "red apple, pear and plum".
            array = ExtractCommonStart(array, out var start);

            return start + NaturalJoinCore(array);
        }

        /// <summary>
        /// Parses text such as "1,3-5;9" into 1, 3, 4, 5, 9. Null or blank input gives an empty
        /// sequence, and pieces that are neither a number nor a range are skipped without error.
        /// </summary>
        public static IEnumerable<int> ParseRangeString(string input)
        {
            var results = new List<int>();
            if (string.IsNullOrWhiteSpace(input))
            {
                return results;
            }

            var splits = input.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var split in splits)
            {
                // A piece that is a whole integer, including a signed one such as "-4", is taken
                // as is; anything else is tried as a range.
                if (int.TryParse(split, out var single))
                {
                    results.Add(single);
                }
                else
                {
                    // Splitting on '-' drops every minus sign, so only a minus at the very start
                    // of the piece is put back, on the first bound: "-3-2" splits into "3" and "2"
                    // and becomes -3 to 2.
                    var rangeSplits = split.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (split.StartsWith("-", StringComparison.Ordinal) && rangeSplits.Length > 0)
                    {
                        rangeSplits[0] = "-" + rangeSplits[0];
                    }
                    // Parts beyond the second are ignored, so "1-2-3" yields 1 and 2.
                    if (rangeSplits.Length > 1 && int.TryParse(rangeSplits[0], out var minInRange) && int.TryParse(rangeSplits[1], out var maxInRange))
                    {
                        // Reversed bounds are swapped, so "7-3" yields 3 through 7.
                        if (minInRange > maxInRange)
                        {
                            var swapValue = minInRange;
                            minInRange = maxInRange;
                            maxInRange = swapValue;
                        }
                        foreach (var number in Enumerable.Range(minInRange, maxInRange - minInRange + 1))
                        {
                            results.Add(number);
                        }
                    }
                }
            }

            // Distinct keeps first occurrences in order, so sorting first gives ascending output
            // without repeats: "5,1-3,2" yields 1, 2, 3, 5.
            results.Sort();
            return results.Distinct();
        }
        /// <summary>
        /// Takes a singular subject and pluralises it.
        /// </summary>
        public static string Pluralize(string word, int count)
        {
            if (word == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrWhiteSpace(word))
            {
                return string.Empty;
            }

            // Only counts above 1 pluralize; 1, 0 and negative counts return the word unchanged.
            // The endings are tested in order and the first match wins. Suffixes are added in
            // lower case whatever the word's case.
            if (count > 1)
            {
                // A final y that does not follow a vowel becomes "ies", so "city" gives "cities",
                // while "day" falls through to the plain "s".
                if (word.EndsWith("y", StringComparison.OrdinalIgnoreCase) && 
                    !word.EndsWith("ay", StringComparison.OrdinalIgnoreCase) && 
                    !word.EndsWith("ey", StringComparison.OrdinalIgnoreCase) && 
                    !word.EndsWith("iy", StringComparison.OrdinalIgnoreCase) && 
                    !word.EndsWith("oy", StringComparison.OrdinalIgnoreCase) && 
                    !word.EndsWith("uy", StringComparison.OrdinalIgnoreCase))
                {
                    return word.Substring(0, word.Length - 1) + "ies";
                }
                else if (word.EndsWith("us", StringComparison.InvariantCultureIgnoreCase) || word.EndsWith("ss", StringComparison.InvariantCultureIgnoreCase))
                {
                    // This test comes before the plain "s" rule, so "bus" gives "buses" and
                    // "class" gives "classes".
                    return word + "es";
                }
                else if (word.EndsWith("s", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Other words ending in s, such as "series", are taken as already plural.
                    return word;
                }
                else if (word.EndsWith("x", StringComparison.InvariantCultureIgnoreCase) || word.EndsWith("ch", StringComparison.InvariantCultureIgnoreCase) || word.EndsWith("sh", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Endings x, ch and sh take "es": "box" gives "boxes".
                    return word + "es";
                }
                else if (word.EndsWith("f", StringComparison.InvariantCultureIgnoreCase) && word.Length > 1)
                {
                    // A final f becomes "ves", so "leaf" gives "leaves". The length check keeps
                    // out a lone "f", which then gets a plain "s".
                    return word.Substring(0, word.Length - 1) + "ves";
                }
                else if (word.EndsWith("fe", StringComparison.InvariantCultureIgnoreCase) && word.Length > 2)
                {
                    // "knife" gives "knives".
                    return word.Substring(0, word.Length - 2) + "ves";
                }
                else
                {
                    // "cat" gives "cats".
                    return word + "s";
                }
            }

            return word;
        }

        /// <summary>
        /// Cuts a shared first word and its following space off every value and puts that word in
        /// start. If any first word differs, or the first value has none, start is empty and the
        /// values come back unchanged.
        /// </summary>
        private static ImmutableArray<string> ExtractCommonStart(ImmutableArray<string> values, out string start)
        {
            if (values.Length == 0)
            {
                start = "";
                return ImmutableArray<string>.Empty;
            }

            start = FirstWord(values[0]);

            for (var i = 1; i < values.Length; i++)
            {
                var wordIter = FirstWord(values[i]);
                if (wordIter != start)
                {
                    start = "";
                    return values;
                }
            }

            if (start == "")
            {
                return values;
            }

            start += " ";
            var startLength = start.Length;
            // Each value is known to begin with start plus a space here, so Substring stays within
            // the string.
            return values.Select(x => x.Substring(startLength)).ToImmutableArray();
        }

        /// <summary>
        /// Returns the text before the first space, searching from position 1 so a space at
        /// position 0 never ends the word. "red apple" gives "red", while "apple" or an empty value
        /// gives an empty string.
        /// </summary>
        private static string FirstWord(string value)
        {
            var firstSpace = value.Length == 0 ? -1 : value.IndexOf(" ", 1);
            if (firstSpace == -1)
            {
                return "";
            }

            return value.Substring(0, firstSpace);
        }

        /// <summary>
        /// Needs at least one value, and NaturalJoin calls it only with two or more. All but the
        /// last are joined with ", ", and the last follows " and " with no comma before it: "a",
        /// "b", "c" give "a, b and c".
        /// </summary>
        private static string NaturalJoinCore(ImmutableArray<string> values)
        {
            var numberOfValues = values.Length;
            var lastValue = values[numberOfValues - 1];
            values = values.RemoveAt(numberOfValues - 1);
            return string.Join(", ", values) + " and " + lastValue;
        }
    }
    }
