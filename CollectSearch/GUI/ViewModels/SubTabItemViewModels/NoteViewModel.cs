/*
 * A sub-tab view model whose empty constructor changes no base settings.
 */
namespace CollectSearch.GUI.ViewModels.SubTabItemViewModels
{
    class NoteViewModel : SubTabItemViewModelBase
    {
        public NoteViewModel()
        {

        }
    }
}
