/*
 * Base for the dispose pattern: a subclass overrides Disposing, which runs at most once, and only
 * through an explicit Dispose call, never from the finalizer.
 */
using System;

public class Disposable : IDisposable 
{
	bool disposed = false;

	~Disposable()
	{
		Dispose(false);
	}

	void Dispose(bool disposing)
	{
		if(disposed) return;

		if(disposing)
		{
			Disposing();
		}

		disposed = true;
	}

	protected virtual void Disposing()
	{
	}

	public void Dispose()
	{
		Dispose(true);
		// Once disposal has run, the finalizer is not needed.
		GC.SuppressFinalize(this);
	}
}
