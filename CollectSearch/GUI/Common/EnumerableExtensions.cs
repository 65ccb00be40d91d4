using System;
using System.Collections.Generic;

namespace CollectSearch.GUI.Common
{
    public static class EnumerableExtensions
    {
        /// <summary>Calls action on each item, as List.ForEach does, for any sequence (e.g. an EntityCollection).</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }
    }
}
