/*
 * Tab view model whose setup runs the base initialization and then creates a property observer on
 * itself. No handlers are registered on that observer here.
 */
using MvvmFoundation.Wpf;
using System.Windows.Controls;

namespace CollectSearch.GUI.ViewModels
{
    class OnlineHomeTabItemViewModel : TabViewModel
    {
        #region Members
        private PropertyObserver<OnlineHomeTabItemViewModel> _selfPropObserver;
        #endregion
        #region Constructor

        public OnlineHomeTabItemViewModel()
        {
        }

        #endregion
        #region Public methods
        public virtual void Attach()
        {
        }

        /// <summary>
        /// Declared with new, so calls made through a TabViewModel reference reach the base Detach
        /// instead of this one.
        /// </summary>
        public virtual new void Detach()
        {
            
        }
        #endregion
        #region InitializeVM
        public override void Initialize(object mainvm)
        {
            base.Initialize(mainvm);

            _selfPropObserver = new PropertyObserver<OnlineHomeTabItemViewModel>(this);
        }

        #endregion
    }
}
