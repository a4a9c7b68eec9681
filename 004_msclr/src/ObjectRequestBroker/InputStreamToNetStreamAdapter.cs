/*
 * Exposes a native input stream as a read-only, forward-only System.IO.Stream. Read pins the
 * managed buffer and hands it to Module1.ReadInputStream; length, position, seeking, flushing and
 * writing throw NotSupportedException. The adapter holds the native pointer and releases it
 * through eth on Dispose or finalization.
 */
namespace ObjectRequestBroker
{
internal unsafe partial class InputStreamToNetStreamAdapter<FAULT_DETAIL> : System.IO.Stream
{
// Data
protected Streams.IInputStream* inputStream;
protected System.ServiceModel.FaultCode _faultCode;

public override bool CanRead
{
   get { return true; }
}

public override bool CanSeek
{
   get { return false; }
}

public override bool CanWrite
{
   get { return false; }
}

public override long Length
{
   get { throw new System.NotSupportedException("Doesn't support getting length of the stream!"); }
}

public override long Position
{
   get { throw new System.NotSupportedException("Doesn't support getting position in the stream!"); }
   set { throw new System.NotSupportedException("Doesn't support setting position in the stream!"); }
}

// Public methods
public InputStreamToNetStreamAdapter(Streams.IInputStream* pis,
         System.ServiceModel.FaultCode faultCode)
{
   // leave_on_error becomes true only after both fields are set; if anything before it throws, the
   // finally block disposes the base stream.
   bool leave_on_error = false;
   try
   {
      inputStream = pis;
      _faultCode = faultCode;

      leave_on_error = true;
   }
   finally
   {
      if (!leave_on_error)
      {
         base.Dispose(true);
      }
   }
}

public override void Flush()
{
   throw new System.NotSupportedException("Doesn't support flushing!");
}

public override long Seek(long offset, System.IO.SeekOrigin origin)
{
   throw new System.NotSupportedException("Doesn't support seeking!");
}

public override void SetLength(long value)
{
   throw new System.NotSupportedException("Doesn't support setting length of the stream!");
}

public override int Read(byte[] buffer, int offset, int count)
{
   // Pinning keeps the array from moving during the native call; an empty array pins as a null
   // pointer, and offset and count pass through as given, e.g. offset 10 and count 50 send p + 10
   // and 50.
   fixed (byte* p = buffer)
   {
      return (int)Module1.ReadInputStream(inputStream, p + offset, (uint)count);
   }
}

// Release the native stream: eth when disposed by user code, etg from the finalizer.
private void eth()
{
   // Clearing the field before the release means a second call finds null and releases nothing.
   Streams.IInputStream* pis = inputStream;
   inputStream = null;
   if (pis != null)
      Module1.ReleaseInputStream(pis);
}

private void etg()
{
   eth();
}

public override void Write(byte[] buffer, int offset, int count)
{
   throw new System.NotSupportedException("Doesn't support writing!");
}

protected override void Dispose(bool disposing)
{
   // Both branches release the native stream; only the flag passed to the base differs.
   if (disposing)
   {
      try
      {
         eth();
      }
      finally
      {
         base.Dispose(true);
      }
   }
   else
   {
      try
      {
         etg();
      }
      finally
      {
         base.Dispose(false);
      }
   }
}
}
}
