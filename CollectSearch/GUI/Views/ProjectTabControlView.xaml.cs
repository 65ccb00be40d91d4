/*
 * Hosts the project info tab control. It answers two main-messenger messages by selecting tab 0 or
 * tab 1, and sets a newly created view model as its data context. Whenever tab 0 becomes selected,
 * whether by message or by the user, it asks over the same messenger for the recent tree nodes to
 * be reloaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using CollectSearch.GUI.ViewModels;
using static CollectSearch.GUI.Common.Messengers;
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.Views
{
    /// <summary>
    /// Interaction logic for ProjectTabControlView.xaml
    /// </summary>
    public partial class ProjectTabControlView : UserControl
    {
        private ProjectTabControlViewModel myVm;

        public ProjectTabControlView()
        {
            InitializeComponent();

            // Each handler is registered only if none exists yet under that name, so a later
            // instance of this control does not add its own handlers.
            if(!MainMessenger.HasRegister("ProjectView Control Switch to Treeview"))
            {
                MainMessenger.Register("ProjectView Control Switch to Treeview", SwithTreeView);
            }

            if(!MainMessenger.HasRegister("ProjectView Control Switch to ProjectView"))
            {
                MainMessenger.Register("ProjectView Control Switch to ProjectView", SwithProjectView);
            }

            myVm = new ProjectTabControlViewModel();

            this.DataContext = myVm;
        }

        private void SwithTreeView()
        {
            this.MyProjectInfoTabControl.SelectedIndex = 0;
        }

        private void SwithProjectView()
        {
            this.MyProjectInfoTabControl.SelectedIndex = 1;
        }

        private void MyProjectInfoTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selecting index 0 through SwithTreeView also raises this event, so both paths lead
            // to the reload request.
            if(this.MyProjectInfoTabControl.SelectedIndex == 0)
            {
                MainMessenger.NotifyColleagues("Nav Mgr Reload Recent Tree Node Request");
            }
        }
    }
}
