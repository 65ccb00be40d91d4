/*
 * Sub-tab view model that marks its document type as WEB when constructed.
 */
namespace CollectSearch.GUI.ViewModels.SubTabItemViewModels
{
    class WebPageViewModel : SubTabItemViewModelBase
    {
        public WebPageViewModel()
        {
            MyDocumentType = Common.SubTabItemType.WEB;
        }
    }
}
