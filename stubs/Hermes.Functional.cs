// Stand-in for Hermes.Functional, which can't be had here: the one extension the library calls.
using System;
using System.Collections.Generic;

namespace Hermes.Functional
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }
    }
}
