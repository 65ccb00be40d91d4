/*
 * Tab view model holding a flow document for a summary view, with initialization left entirely to
 * the base class.
 */
using System.Windows;
using System.Windows.Controls;
using CollectSearch.GUI.Common;
using MvvmFoundation.Wpf;
using System.Windows.Documents;

namespace CollectSearch.GUI.ViewModels
{
    public class SummaryTabViewModel : TabViewModel
    {
        public DataLayer.Project MyProject;
        FlowDocument content;
        FlowDocument _summaryDocument;

        public SummaryTabViewModel()
        {

        }

        public override void Initialize(object mainvm)
        {
            base.Initialize(mainvm);
        }
        public FlowDocument SummaryDocument
        {
            get
            {
                return _summaryDocument;
            }
            set
            {
                _summaryDocument = value;
                // Raising the change notification lets a view bound to SummaryDocument show a
                // newly assigned document.
                RaisePropertyChanged("SummaryDocument");
            }
        }
    }
}
