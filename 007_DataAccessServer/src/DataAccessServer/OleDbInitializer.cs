using System;
using std.tr1;
using OSIsoft;
using ObjectRequestBroker;

namespace DataAccessServer
{
	public class OleDbInitializer: IDisposable
    {
		#region Private data members

		unsafe private OLEDB_INITIALIZER_CLR_SAFE* _pNativeOleDbInitializer;
		#endregion

		#region Constructor(s)
		unsafe public OleDbInitializer()
		{
            void* memory = NativeModule.@new(16);
            bool constructed = false;
            OLEDB_INITIALIZER_CLR_SAFE* initializer;
            try
            {
                initializer = memory != null ? NativeModule.ConstructOleDbInitializer((OLEDB_INITIALIZER_CLR_SAFE*)memory) : null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeModule.delete(memory);
                }
            }
            _pNativeOleDbInitializer = initializer;
        }

		#endregion

		#region IDisposable Implementation
        unsafe private void ReleaseNativeOnDispose()
        {
            OLEDB_INITIALIZER_CLR_SAFE* initializer = _pNativeOleDbInitializer;
            if (initializer != null)
            {
                NativeModule.DestroyOleDbInitializer(initializer);
                NativeModule.delete(initializer);
            }
            _pNativeOleDbInitializer = null;
        }

        unsafe private void ReleaseNativeOnFinalize()
        {
            OLEDB_INITIALIZER_CLR_SAFE* initializer = _pNativeOleDbInitializer;
            if (initializer != null)
            {
                NativeModule.DestroyOleDbInitializer(initializer);
                NativeModule.delete(initializer);
            }
            _pNativeOleDbInitializer = null;
        }

        /// <summary>
        /// Base destructor for the managed class.   This function is created since destructors
        /// do not support the virtual keyword and yet we still need the managed and finalize
        /// destructors to  be able to free our native memory under multiple different conditions.
        /// </summary>
        /// <param name="disposing">
        ///     true  - Called by user code explicitly and we cleanup everything
        ///     false - Called by the CLR via the Finalizer so our underlying native object may no longer be valid
        /// </param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseNativeOnDispose();
            }
            else
            {
                // release the unmanaged resources associated with this class.
                ReleaseNativeOnFinalize();
            }
        }

		/// <summary>
		/// Destructor - implements IDisposable
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
