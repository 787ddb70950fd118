/*
 * Replaces the contents of an observable list of value-text entries only when the new list
 * differs, so bound views are not reset needlessly. Lists count as the same when their lengths
 * match and each pair of entries has ordinally equal text, with null pairing only with null. The
 * values themselves are not compared, and the nullable variants behave exactly like the plain
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Scan.DataTypes;

namespace Scan.ExtensionMethods
{
    public static class ObservableCollectionExtensions
    {
        public static void SetRange<T>(this ObservableCollection<ValueTextEntry<T>> collection, List<ValueTextEntry<T>> items) where T : IEquatable<T>
        {
            if (collection.EqualsRange(items))
                return;
            // Clear raises a reset notification and each Add raises its own, so a changed list
            // produces one event per new entry plus the reset.
            collection.Clear();
            collection.AddRange(items);
        }

        public static void SetNullableRange<T>(this ObservableCollection<ValueTextEntry<T>> collection, List<ValueTextEntry<T>> items) where T : IEquatable<T>
        {
            if (collection.EqualsNullableRange(items))
                return;
            collection.Clear();
            collection.AddNullableRange(items);
        }

        private static void AddRange<T>(this ObservableCollection<ValueTextEntry<T>> collection, List<ValueTextEntry<T>> items)
        {
            items.ForEach(collection.Add);
        }

        private static void AddNullableRange<T>(this ObservableCollection<ValueTextEntry<T>> collection, List<ValueTextEntry<T>> items)
        {
            items.ForEach(collection.Add);
        }

        public static bool EqualsRange<T>(this ObservableCollection<ValueTextEntry<T>> collection, List<ValueTextEntry<T>> items) where T : IEquatable<T>
        {
            // A count mismatch fails at once, and two empty lists count as equal.
            if (collection.Count != items.Count)
                return false;

            for (int i = 0; i < collection.Count; i++)
            {
                var item1 = collection[i];
                var item2 = items[i];

                // Example: two entries with the same text but different values compare equal, so
                // the collection is left unchanged even though the values differ.
                if (item1 != null || item2 != null)
                {
                    if (item1 == null || item2 == null)
                        return false;

                    if (!item1.Text.Equals(item2.Text, StringComparison.Ordinal))
                        return false;
                }
            }
            return true;
        }

        public static bool EqualsNullableRange<T>(this ObservableCollection<ValueTextEntry<T>> collection, List<ValueTextEntry<T>> items) where T : IEquatable<T>
        {
            if (collection.Count != items.Count)
                return false;

            for (int i = 0; i < collection.Count; i++)
            {
                var item1 = collection[i];
                var item2 = items[i];

                if (item1 != null || item2 != null)
                {
                    if (item1 == null || item2 == null)
                        return false;

                    if (!item1.Text.Equals(item2.Text, StringComparison.Ordinal))
                        return false;
                }
            }
            return true;
        }
    }
}
