/*
 * A sub-tab view model that sets its document type to IMAGE on construction.
 */
namespace CollectSearch.GUI.ViewModels.SubTabItemViewModels
{
    class PictureViewModel : SubTabItemViewModelBase
    {
        public PictureViewModel()
        {
            MyDocumentType = Common.SubTabItemType.IMAGE;
        }
    }
}
