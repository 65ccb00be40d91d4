/*
 * Hosts a sidebar user control whose content comes from its markup, loaded by the constructor; the
 * navigation pane, visibility and mouse handlers and hideNavigationPane have empty bodies, so
 * calling them changes nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using System.Windows.Media.Animation;
using System.Windows.Documents.Serialization;

namespace CollectSearch
{
	public partial class MySidebarControl : UserControl
    {
        public MySidebarControl()
        {
            // Loads the control's markup and creates its named elements.
            this.InitializeComponent();
        }

        void myNavigationPaneButton_Click(object sender, RoutedEventArgs e)
        {
        }
        void myNavigationPaneControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        void dockPanel_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
        private void hideNavigationPane()
        {
        }
    }
}
