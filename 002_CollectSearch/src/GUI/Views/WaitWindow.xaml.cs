using System.Windows;
using System.Windows.Controls;
using CollectSearch.GUI.LocalResources;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for WaitWindow.xaml
    /// </summary>
    public partial class WaitWindow : Window
    {
        public WaitWindow()
        {
            this.InitializeComponent();

            tbWait.Text = UserLoginRes.WaitMsg;
        }

        private void MsgWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
