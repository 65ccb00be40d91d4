/*
 * Empty tab view model with no state or members beyond its base class.
 */
using CollectSearch.GUI.Common;

namespace CollectSearch.GUI.ViewModels 
{
    public class NewTabViewModel : ViewModelBase
    {
        public NewTabViewModel()
        {

        }

    }
}
