/*
 * Two disposable context nodes that release unmanaged memory on Dispose or finalization.
 * NativeBufferHandle passes its pointer to Module1.eof. StringToNativeWide copies a managed string
 * into HGlobal memory as UTF-16, writes that address to the caller's pointer and frees it with
 * Marshal.FreeHGlobal. Dispose() suppresses the finalizer after releasing.
 */
namespace msclr.interop
{
   /// class to properly clean up strings allocated on CRT heap
   internal class NativeBufferHandle : context_node_base, System.IDisposable
   {
      private unsafe sbyte* _ptr;

      ~NativeBufferHandle()
      {
         Dispose(false);
      }

      protected virtual unsafe void Dispose(bool disposing)
      {
         Module1.eof(_ptr);
      }

      public void Dispose()
      {
         Dispose(true);
         System.GC.SuppressFinalize(this);
      }
   }


   /// class to properly clean up copies allocated on unmanaged  heap
   internal class StringToNativeWide : context_node_base, System.IDisposable
   {
      private System.IntPtr _ip;

      public unsafe StringToNativeWide(char** _to_object, string _from_object)
      {
         // A null string yields IntPtr.Zero, so the caller receives a null pointer and Dispose
         // skips FreeHGlobal.
         _ip = System.Runtime.InteropServices.Marshal.StringToHGlobalUni(_from_object);
         *_to_object = (char*)_ip.ToPointer();
      }

      ~StringToNativeWide()
      {
         Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
         if (_ip != System.IntPtr.Zero)
            System.Runtime.InteropServices.Marshal.FreeHGlobal(_ip);
      }

      public void Dispose()
      {
         Dispose(true);
         System.GC.SuppressFinalize(this);
      }
   }
}
