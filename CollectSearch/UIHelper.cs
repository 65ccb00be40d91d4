/*
 * Walks upward from an element to the nearest ancestor of a given type, using a parent lookup that
 * handles content elements as well as visual elements. TryFindParent calls GetParentObject one
 * level at a time and stops at the first match or when no parent is left, so the starting element
 * itself is never returned.
 */
using System.Windows;
using System.Windows.Media;

namespace CollectSearch
{
	/// <summary>
	/// Helper class for UI
	/// </summary>
	public static class UIHelper
	{
		/// <summary>
		/// Method to find parent (based on Type) in Visual Tree
		/// of for Logical Trees
		/// </summary>
		/// <typeparam name="T">child type</typeparam>
		/// <param name="child">child object</param>
		/// <returns>parent of child</returns>
		public static T TryFindParent<T>( this DependencyObject child ) where T : DependencyObject
		{
			//get parent item
			DependencyObject parentObject = GetParentObject( child );

			//we've reached the end of the tree
			if ( parentObject == null ) return null;

			//check if the parent matches the type we're looking for
			T parent = parentObject as T;

			// The nearest match wins; otherwise the search climbs one more level, so the recursion
			// is as deep as the distance to the match or to the root.
			if ( parent != null ) return parent;
			else 
			{
				//use recursion to proceed with next level
				return TryFindParent<T>( parentObject );
			}
		}

		/// <summary>
		/// This method is an alternative to WPF's
		/// <see cref="VisualTreeHelper.GetParent"/> method, which also
		/// supports content elements. Do note, that for content element,
		/// this method falls back to the logical tree of the element.
		/// </summary>
		/// <param name="child">The item to be processed.</param>
		/// <returns>The submitted item's parent, if available. Otherwise
		/// null.</returns>
		public static DependencyObject GetParentObject( this DependencyObject child )
		{
			if ( child == null ) return null;

			//handle content elements separately
			if( child is ContentElement )
			{
				// Content elements such as text runs are handled wholly in this branch: the
				// content host parent is tried first, then the logical parent, and the visual tree
				// lookup below is never reached for them.
				DependencyObject parent = ContentOperations.GetParent( child as ContentElement );

				if ( parent != null )
				{
					return parent;
				}

				FrameworkContentElement fce = child as FrameworkContentElement;
				return fce != null ? fce.Parent : null;
			}

			//also try searching for parent in framework elements (such as DockPanel, etc)
			FrameworkElement frameworkElement = child as FrameworkElement;
			if( frameworkElement != null )
			{
				// The logical parent is preferred, and the visual parent is used only when it is
				// null, as for parts generated from a template.
				DependencyObject parent = frameworkElement.Parent;

				if( parent != null ) return parent;
			}

			//if it's not a ContentElement, rely on VisualTreeHelper
			return VisualTreeHelper.GetParent( child );
		}
	}
}
