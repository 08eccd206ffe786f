using System;

namespace Dratanor.Library
{
    public static class StringUtility
    {
        public static string Concat(ReadOnlySpan<char> str0, ReadOnlySpan<char> str1)
        {
#if NET5_0_OR_GREATER
            return string.Concat(str0, str1);
#else
            return (str0.ToString() + str1.ToString());
#endif
        }


        public static string Concat(ReadOnlySpan<char> str0, ReadOnlySpan<char> str1, ReadOnlySpan<char> str2)
        {
#if NET5_0_OR_GREATER
            return string.Concat(str0, str1, str2);
#else
            return (str0.ToString() + str1.ToString() + str2.ToString());
#endif
        }

        public static string Concat(ReadOnlySpan<char> str0, ReadOnlySpan<char> str1, ReadOnlySpan<char> str2, ReadOnlySpan<char> str3)
        {
#if NET5_0_OR_GREATER
            return string.Concat(str0, str1, str2, str3);
#else
            return (str0.ToString() + str1.ToString() + str2.ToString() + str3.ToString());
#endif
        }
    }
}
