/*
 * Base view model whose Dispose and finalizer both clear the stored properties and run the
 * OnDispose hook. Dispose suppresses the finalizer, so that cleanup isn't repeated at collection.
 */
using PcConnection.Common;
using SharedClass;
using System;

namespace PcConnection.ViewModels
{
    public class NavigationViewModel : PropertyNotifyObject, IDisposable
    {
        public void Dispose()
        {
            ClearProperty();
            OnDispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 停止析构
        /// </summary>
        ~NavigationViewModel()
        {
            ClearProperty();
            OnDispose();
        }

        /// <summary>
        /// Subclasses override this to release their own resources; it runs after ClearProperty.
        /// </summary>
        protected virtual void OnDispose()
        {

        }
    }
}
