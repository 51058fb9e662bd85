using System.Threading;

// A job run on a worker thread: Start() runs ThreadFunction() once, IsDone tells when it returned.
public class ThreadedJob
{
	private bool m_IsDone = false;
	private object m_Handle = new object();
	private Thread m_Thread = null;

	public bool IsDone
	{
		get
		{
			bool tmp;
			lock (m_Handle)
			{
				tmp = m_IsDone;
			}
			return tmp;
		}
		set
		{
			lock (m_Handle)
			{
				m_IsDone = value;
			}
		}
	}

	public virtual void Start()
	{
		m_Thread = new Thread(Run);
		m_Thread.IsBackground = true;
		m_Thread.Start();
	}

	public virtual void Abort()
	{
		if (null != m_Thread)
		{
			m_Thread.Interrupt();
		}
	}

	protected virtual void ThreadFunction()
	{
	}

	private void Run()
	{
		ThreadFunction();
		IsDone = true;
	}
}
