/*
 * Searches the WPF visual tree downward for elements that match a predicate, and upward for
 * ancestors that match a predicate or a type. FindInVisualTree and FindChildren both go through
 * the public Find, which starts the recursive private Find with one list that every level appends
 * to. The downward walk is depth-first and tests each child before its descendants, and the start
 * element itself is never tested. EnumerateVisualTree yields lazily and drops whole branches,
 * while the upward searches climb parent links until a match or the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CollectSearch.Common
{
    /// <summary>
    /// Used as an element for search in Visual Tree 
    /// </summary>
    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// Find an element in visual tree
        /// </summary>
        /// <param name="start">Start element to search</param>
        /// <param name="condition">Condition to match</param>
        /// <returns>elements (sub-class of)FrameworkElement</returns>
        public static List<FrameworkElement> FindInVisualTree(this FrameworkElement start, Predicate<FrameworkElement> condition)
        {
            return Find(start, condition);
        }

        public static List<FrameworkElement> Find(Visual start, Predicate<FrameworkElement> condition)
        {
            // Each call gets a new list, so results from separate searches never mix.
            return Find(start, condition, new List<FrameworkElement>());
        }

        private static List<FrameworkElement> Find(Visual start, Predicate<FrameworkElement> condition, List<FrameworkElement> accumulator)
        {
            if (start == null) return accumulator;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(start); ++i)
            {
                // A child that is not a Visual becomes null here, and the null check at the top of
                // the recursive call then returns at once.
                var visualChild = VisualTreeHelper.GetChild(start, i) as Visual;
                FrameworkElement element = null;
                if (visualChild is FrameworkElement)
                {
                    element = (FrameworkElement)visualChild;
                    // Applying the template first builds the element's template parts, so they
                    // already exist as visual children when the recursion below descends into it.
                    element.ApplyTemplate();

                    if (condition(element))
                        accumulator.Add(element);
                }

                // The recursion also goes through children that did not match or are not
                // FrameworkElements, so matches nested below them are still found.
                Find(visualChild, condition, accumulator);
            }
            return accumulator;
        }

        /// <summary>
        /// Find parent of FrameworkElement that matches
        /// some condition in visual tree
        /// </summary>
        /// <param name="start">Start framework element to search</param>
        /// <param name="Condition">Condition to match</param>
        /// <returns></returns>
        public static FrameworkElement FindAncestorInVisualTree(this FrameworkElement start, Predicate<FrameworkElement> Condition)
        {
            // The climb starts at the parent, so start itself is never a candidate; parents that
            // are not FrameworkElements are passed over but still climbed through.
            for (var parentDependencyObject = VisualTreeHelper.GetParent(start); parentDependencyObject != null; parentDependencyObject = VisualTreeHelper.GetParent(parentDependencyObject))
            {
                if (parentDependencyObject is FrameworkElement && Condition((FrameworkElement)parentDependencyObject))
                    return (FrameworkElement)parentDependencyObject;
            }
            return null;
        }

        public static IEnumerable<DependencyObject> EnumerateVisualTree(this DependencyObject start, Predicate<DependencyObject> Condition)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(start); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(start, i);
                // A child that fails the condition is skipped together with its whole subtree, and
                // a null Condition yields nothing, so only matches reached through an unbroken
                // chain of matches come back, in depth-first order.
                if (child != null && Condition != null && Condition(child))
                {
                    yield return child;
                    foreach (DependencyObject childOfChild in EnumerateVisualTree(child, Condition))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the nearest parent of the given type, following the
        /// templated parent where there is one and the visual tree otherwise.
        /// </summary>
        /// <param name="child">The item to be processed.</param>
        /// <returns>The matching parent, if available. Otherwise null.</returns>
        public static T FindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            DependencyObject parentObject = null;
            //get parent item
            var childAsFrameworkElement = child as FrameworkElement;
            // For an element built from a template, the search jumps straight to the control that
            // owns the template, skipping the visual parents in between; otherwise it moves to the
            // visual parent.
            if (childAsFrameworkElement != null && childAsFrameworkElement.TemplatedParent != null)
                parentObject = childAsFrameworkElement.TemplatedParent;
            else
                parentObject = VisualTreeHelper.GetParent(child);

            //We've reached the end of the tree
            if (parentObject == null) return null;

            //check if the parent matches the type we're looking for
            var parent = parentObject as T;
            if (parent != null)
                return parent;
            else
            {
                //use recursion to proceed with next level
                return FindParent<T>(parentObject);
            }
        }

        public static List<T> FindChildren<T>(this FrameworkElement parent)
        {
            // The Cast cannot fail, because Find kept only elements that are T; a T that no
            // FrameworkElement can be gives an empty list.
            return Find(parent, x => { return x is T; }).Cast<T>().ToList<T>();
        }
    }
}
