// Stand-in for the Ts profiling library (Ts.ScopeProfile): times a using-scope and adds it to the total of its name.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Ts
{
	public sealed class ScopeProfile : IDisposable
	{
		private static readonly Dictionary<string, long> s_totalTicks = new Dictionary<string, long>();

		private readonly string m_name;
		private readonly Stopwatch m_watch = Stopwatch.StartNew();

		public ScopeProfile(string name)
		{
			m_name = name;
		}

		public void Dispose()
		{
			m_watch.Stop();
			lock (s_totalTicks)
			{
				long total;
				s_totalTicks.TryGetValue(m_name, out total);
				s_totalTicks[m_name] = total + m_watch.ElapsedTicks;
			}
		}
	}
}
