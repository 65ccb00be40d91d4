/*
 * Code-behind that gives the view its own NewTabViewModel as data context and, on an add-tab
 * button click, sends an "Add New Tab" text notice through the shared main messenger.
 */
using CollectSearch.GUI.Common;
using CollectSearch.GUI.ViewModels;
using System.Windows;
namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for NewTabItemView.xaml
    /// </summary>
    public partial class NewTabItemView : ViewBase
    {
        NewTabViewModel myVm;
        public NewTabItemView()
        {
            InitializeComponent();
            myVm = new NewTabViewModel();
            this.DataContext = myVm;
        }

        private void btnAddTab_Click(object sender, RoutedEventArgs e)
        {
            // The view adds no tab itself; it only posts this text to colleagues.
            Messengers.MainMessenger.NotifyColleagues("Add New Tab");
        }
    }
}
