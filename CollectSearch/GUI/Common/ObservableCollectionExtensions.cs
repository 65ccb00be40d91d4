/*
 * Builds a new ObservableCollection holding the sequence's items in order; later edits to it raise
 * change notifications.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CollectSearch.GUI.Common
{
    public static class ObservableCollectionExtensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
