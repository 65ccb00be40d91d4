// Stand-in for the Wpf.SplitButton library (assembly Wpf.SplitButton), which no package registry serves.
// A button whose menu items drop down as a real ContextMenu (from its right edge, where the split button's arrow is,
// or by right-click); it draws flat over its container (its own Background, a highlight under the mouse); only the
// members the program uses.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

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

            ControlTemplate flat = new ControlTemplate(typeof(SplitButton));
            FrameworkElementFactory face = new FrameworkElementFactory(typeof(Border), "Face");
            face.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            face.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            face.AppendChild(content);
            flat.VisualTree = face;
            Trigger hover = new Trigger { Property = IsMouseOverProperty, Value = true };
            hover.Setters.Add(new Setter(Border.BackgroundProperty, Brushes.LightSkyBlue, "Face"));
            flat.Triggers.Add(hover);
            Template = flat;
            Background = Brushes.Transparent;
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
