namespace CollectSearch.GUI.ViewModels
{
    /// <summary>
    /// Data context of MyStatusBarControl; its XAML binds nothing.
    /// </summary>
    public class MyStatusBarControlViewModel
    {
    }
}
