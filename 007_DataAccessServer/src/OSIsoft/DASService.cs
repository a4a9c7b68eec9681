using System;
using System.ServiceModel;
using System.ServiceProcess;
using Common_CPP_Wrappers;
using std.tr1;
using DataAccessServer;

namespace OSIsoft
{
    class DASService : ServiceBase
    {
        public ServiceHost serviceHost = null;

        public unsafe SharedMessageLogPtr* logger;

        #region IDisposable Pattern
        unsafe private void ReleaseLoggerOnDispose()
        {
            SharedMessageLogPtr* log = logger;
            if (log != null)
            {
                NativeModule.DestroyMessageLog(log);
                NativeModule.delete(log);
            }
            logger = null;
        }

        unsafe private void ReleaseLoggerOnFinalize()
        {
            SharedMessageLogPtr* log = logger;
            if (log != null)
            {
                NativeModule.DestroyMessageLog(log);
                NativeModule.delete(log);
            }
            logger = null;
        }

        /// <summary>
        /// Destructor for the managed class.   This function is created since destructors
        /// do not support the virtual keyword and yet we still need the managed and finalize
        /// destructors to  be able to free our native memory under multiple different conditions.
        /// </summary>
        /// <param name="disposing">
        ///     true  - Called by user code explicitly and we cleanup everything
        ///     false - Called by the CLR via the Finalizer so our underlying native object may no longer be valid
        /// </param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        unsafe protected override void Dispose(bool disposing)
        {
            // we need to handle both cleanups independently in case the exception gets trapped 
            // in the middle of cleaning the first one.
            if (disposing)
            {
                try { ReleaseLoggerOnDispose(); }
                finally { base.Dispose(disposing); }
            }
            else
            {
                try { ReleaseLoggerOnFinalize(); }
                finally { base.Dispose(disposing); }
            }
        }
        #endregion

        public static void UsageHints()
        {
            Console.WriteLine("PI SQL Data Access Server is typically run as a Windows Service");
            Console.WriteLine("Communication definition can be found in .config file\n");
            Console.WriteLine("For debugging, it is possible to run it as a Console application");
            Console.WriteLine("by supplying command line parameters.\n");
            Console.WriteLine("Supported options are:");
            Console.WriteLine(" -?  : Show these hints");
            Console.WriteLine(" -v  : Show version info");
            Console.WriteLine(" -c  : Run normally in a Console");
            Console.WriteLine("\n  ( Any other option is currently treated like -c )\n");
            return;
        }
    }
}
