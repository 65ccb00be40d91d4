/*
 * Code-behind for a wait window that fills its three title lines and its wait message from
 * localized resource strings when the window is constructed.
 */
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
            // Must run first, because it creates the named text blocks the following lines fill.
            this.InitializeComponent();

            tbTitle1.Text = MainToolbarViewRes.tbTitle1_Text;
            tbTitle2.Text = MainToolbarViewRes.tbTitle2_Text;
            tbTitle3.Text = MainToolbarViewRes.tbTitle3_Text;
            tbWait.Text = UserLoginRes.WaitMsg;
        }

        private void MsgWindow_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
