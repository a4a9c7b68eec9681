/*
 * Keeps a linked list of objects and, on Dispose(), disposes each entry that implements
 * IDisposable in list order, skipping the rest. Finalization releases nothing, since
 * Dispose(false) skips cleanup.
 */
namespace msclr.interop
{
	// the context makes sure that all the objects
	// are cleaned up when the context is removed.
	internal class marshal_context : System.IDisposable
	{
		internal readonly System.Collections.Generic.LinkedList<object> _clean_up_list = new System.Collections.Generic.LinkedList<object>();

		public marshal_context()
		{
		}

		private void cleanup()
		{
			System.Collections.Generic.LinkedList<object>.Enumerator i = _clean_up_list.GetEnumerator();
			// With an empty list the first MoveNext is false and nothing is disposed.
			if (i.MoveNext())
			{
				do
				{
					System.IDisposable id = i.Current as System.IDisposable;
					if (id != null)
					{
						id.Dispose();
					}
				}
				while (i.MoveNext());
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		public class CleanUpToken
		{
			public CleanUpToken()
			{
			}
		}
	}
}
