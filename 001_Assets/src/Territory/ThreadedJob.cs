using System.Threading;

// A job run on a worker thread: Start() runs ThreadFunction() once on a background thread.
public class ThreadedJob
{
	private Thread m_Thread = null;

	public virtual void Start()
	{
		m_Thread = new Thread(ThreadFunction);
		m_Thread.IsBackground = true;
		m_Thread.Start();
	}

	protected virtual void ThreadFunction()
	{
	}
}
