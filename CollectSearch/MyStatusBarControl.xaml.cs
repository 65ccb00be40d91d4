/*
 * Shows a status bar with one item and gives each instance of the control its own new
 * MyStatusBarControlViewModel as its data context.
 */
using System.Windows;
using System.Windows.Controls;


namespace CollectSearch
{
    /// <summary>
    /// Interaction logic for MyStatusBarControl.xaml
    /// </summary>
    public partial class MyStatusBarControl : UserControl
    {
        public MyStatusBarControl()
        {
            this.InitializeComponent();


            GUI.ViewModels.MyStatusBarControlViewModel multiViewModel = new GUI.ViewModels.MyStatusBarControlViewModel();
            this.DataContext = multiViewModel;
        }
    }
}
