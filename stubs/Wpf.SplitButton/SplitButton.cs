// Stand-in for the Wpf.SplitButton library (assembly Wpf.SplitButton), which no package registry serves.
// A button whose menu items drop down as a real ContextMenu (from its right edge, where the split button's arrow is,
// or by right-click); only the members the program uses.
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Wpf.Controls
{
    public class SplitButton : Button
    {
        private readonly ObservableCollection<object> _items = new ObservableCollection<object>();

        public SplitButton()
        {
            ContextMenu menu = new ContextMenu();
            menu.ItemsSource = _items;
            ContextMenu = menu;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (_items.Count > 0 && e.GetPosition(this).X >= ActualWidth - 12)
            {
                ContextMenu.PlacementTarget = this;
                ContextMenu.Placement = PlacementMode.Bottom;
                ContextMenu.IsOpen = true;
                e.Handled = true;
                return;
            }
            base.OnPreviewMouseLeftButtonDown(e);
        }

        /// <summary>The drop-down items (MenuItem, Separator).</summary>
        public ObservableCollection<object> Items
        {
            get { return _items; }
        }

        /// <summary>The same drop-down items, under the name the main toolbar's XAML uses.</summary>
        public ObservableCollection<object> ButtonMenuItemsSource
        {
            get { return _items; }
        }
    }
}
