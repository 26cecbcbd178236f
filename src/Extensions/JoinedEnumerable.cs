/*
 * Tags a sequence with an inner or outer flag while still enumerating the original sequence
 * unchanged. Extension methods create or re-flag that wrapper, and a string helper collapses
 * separator characters into one replacement string.
 */
using System.Collections;
using System.Collections.Generic;


namespace Jalmenex.Common.Tools.Extensions
{
    /// <summary>
    /// Container type for item sequences with an inner/outer join flag
    /// </summary>
    sealed public class JoinedEnumerable<T>
        : IEnumerable<T>
    {
        public readonly IEnumerable<T> Source;
        public bool IsOuter;

        public JoinedEnumerable(IEnumerable<T> source)
        {
            Source = source;
        }

        

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return Source.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Source.GetEnumerator();
        }
    }

    public static class JoinedEnumerable
    {
        

        public static JoinedEnumerable<TElement> Inner<TElement>
                    (this IEnumerable<TElement> source)
        {
            return Wrap(source, false);
        }



        public static JoinedEnumerable<TElement> Outer<TElement>
                    (this IEnumerable<TElement> source)
        {
            return Wrap(source, true);
        }
        

        public static JoinedEnumerable<TElement> Wrap<TElement>
                (IEnumerable<TElement> source, bool isOuter)
        {
            // An existing wrapper is reused rather than nested, and its flag is overwritten in
            // place, so calling Outer on the result of Inner changes the flag for both references.
            var result = (source as JoinedEnumerable<TElement>)
                       ?? new JoinedEnumerable<TElement>(source);

            result.IsOuter = isOuter;
            return result;
        }

        public static string ReplaceAll(this string s, char[] separators, string newVal)
        {
            // Empty pieces are dropped, so runs of separators vanish: "a,,b;c" with ',' and ';'
            // and "-" gives "a-b-c".
            var substrings = s.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
            return string.Join(newVal, substrings);
        }
    }

}
