/*
 * Base for classes that write timings to named performance counters, doing nothing when the
 * counter set or the named counter is null.
 */
using SYRERIX.Common.Host;

namespace MelmeLin.Cryptography
{
  using System.Diagnostics;

  public abstract class WithCounters
  {
    protected PerformanceCounted m_Counters;

    protected void SetCounterValue(string Name, long Value)
    {
      if (m_Counters != null)
      {
        var counter = m_Counters.GetCounter(Name);
        if (counter != null)
        {
          // Turns Stopwatch ticks into milliseconds, so 5000 ticks at 1,000,000 Hz gives 5.
          var rawValue = Value * 1000L / Stopwatch.Frequency;
          counter.RawValue = rawValue;
          Logger.Log.InfoFormat("Counter Name:{0}, RawValue:{1}, RawElapsed:{2}, Freq:{3}, Value:{4}", counter.CounterName, counter.RawValue, Value, Stopwatch.Frequency, rawValue);
        }
      }
    }
  }
}
