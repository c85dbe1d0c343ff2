using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using MelvaTec;
using NorveRa;
using NorveRa.TVLibrary;

namespace CalneRix
{
  /// <summary>
  /// This class monitors the data coming from a tuner card in order to determine when it ceases to be used.
  /// </summary>
  public class DataInfoMonitor
  {
    const int TimerFrequency = 4; // In seconds.
    const int MaxDataMissed = 2;
    const int DataMissAmount = 40960; // Minimum number of bytes expected in every timer period.

    private static List<DataInfoMonitor> monitors = new List<DataInfoMonitor>();
    private static Timer timer;

    /// <summary>
    /// Creates a new data information monitor and returns it.
    /// </summary>
    public static DataInfoMonitor AddMonitor(IDataInfo dataInfo, EventHandler lapsedEvent, EventHandler tickEvent)
    {
      lock (typeof(DataInfoMonitor))
      {
        DataInfoMonitor monitor = new DataInfoMonitor(dataInfo, lapsedEvent, tickEvent);
        monitors.Add(monitor);
        EnsureTimerRunning();
        return monitor;
      }
    }

    /// <summary>
    /// Removes an inactive monitor from the list.
    /// </summary>
    static void RemoveMonitor(DataInfoMonitor monitor)
    {
      lock (typeof(DataInfoMonitor))
      {
        monitors.Remove(monitor);
        if (monitor.dataInfo != null && Marshal.IsComObject(monitor.dataInfo))
        {
          // Removal also releases the COM reference, so dataInfo must not be used by this monitor
          // afterwards.
          Marshal.ReleaseComObject(monitor.dataInfo);
        }
      }
    }

    /// <summary>
    /// Makes sure the timer has been created and is going to run.
    /// </summary>
    static void EnsureTimerRunning()
    {
      if (timer == null)
      {
        timer = new Timer(OnTick, null, TimerFrequency * 1000, TimerFrequency * 1000);
      }
    }

    /// <summary>
    /// This method is the handler for every timer tick.
    /// </summary>
    static void OnTick(object state)
    {
      lock (typeof(DataInfoMonitor))
      {
        // The timer is disposed only on a tick that finds no monitors, so it can run one empty
        // period before stopping; AddMonitor recreates it when it is null.
        if (monitors.Count == 0)
        {
          if (timer != null)
          {
            timer.Dispose();
            timer = null;
          }
        }
        else
        {
          for (int i = monitors.Count - 1; i >= 0; i--) // Going backwards to account for possible automatic removal of items from the list during the loop.
          {
            // If a callback fired from Check removed monitors, the list may have shrunk below i;
            // the index moves back to the last monitor left.
            if (i >= monitors.Count) i = monitors.Count - 1; // Account for removal of items.
            if (i >= 0)
            {
              monitors[i].Check();
            }
          }
        }
      }
    }

    private IDataInfo dataInfo;
    private EventHandler lapsedEvent;
    private EventHandler tickEvent;
    private long totalData = 0;
    private int missedDataCount = 0;
    private bool stopping = false;

    /// <summary>
    /// Prepares the class.
    /// </summary>
    DataInfoMonitor(IDataInfo dataInfo, EventHandler lapsedEvent, EventHandler tickEvent)
    {
      this.dataInfo = dataInfo;
      this.lapsedEvent = lapsedEvent;
      this.tickEvent = tickEvent;
    }

    /// <summary>
    /// Returns the total number of data reported by the monitor.
    /// </summary>
    public long TotalData
    {
      get { return totalData; }
      set { totalData = value; }
    }

    /// <summary>
    /// Checks whether the minimum amount has been reported.
    /// </summary>
    private void Check()
    {
      // Fire the external event first.
      if (!stopping && tickEvent != null)
      {
        Fire(tickEvent);
      }
      // Now gather the statistics from the data.
      if (!stopping && dataInfo != null)
      {
        long internalData = 0;
        try
        {
          // Reads the bytes counted since the previous call and zeroes the counter, so each tick
          // sees one period, e.g. 50000 bytes in 4 seconds counts as enough.
          dataInfo.ResetDataProcessed(ref internalData);
          totalData += internalData;
          // Below 40960 bytes in one 4-second period counts as a miss; two misses in a row, about
          // 8 seconds of low data, stop the monitor.
          if (internalData < DataMissAmount)
          {
            missedDataCount++;
            if (missedDataCount >= MaxDataMissed)
            {
              // Setting stopping before removal makes a later Stop call or tick skip this monitor,
              // so lapsedEvent fires only once on this path.
              stopping = true; // This class is now disabled.
              RemoveMonitor(this);
              Fire(lapsedEvent);
            }
          }
          else
          {
            missedDataCount = 0; // Reset the accumulated value.
          }
        }
        catch (Exception e)
        {
          Log.WriteError(e, "Error in data monitor");
          // Any failure from the COM call ends monitoring and reports the recording as lapsed.
          stopping = true;
          RemoveMonitor(this);
          Fire(lapsedEvent);
        }
      }
    }

    /// <summary>
    /// Stops and removes the data monitor.
    /// </summary>
    public void Stop()
    {
      if (!stopping)
      {
        stopping = true;
        RemoveMonitor(this);
      }
    }

    /// <summary>
    /// Fires the specified event handler outside the monitoring thread.
    /// </summary>
    void Fire(EventHandler handler)
    {
      if (handler != null)
      {
        // Fire this outside the lock in case the event handler method performs a lengthy operation,
        // or could possibly cause re-entrant calls.
        Monitor.Exit(typeof(DataInfoMonitor));
        try
        {
          handler(this, null);
        }
        catch (Exception e)
        {
          Log.WriteError(e, "Error in data monitor event");
        }
        finally
        {
          // The lock is re-taken here so the caller's lock block still holds it when it exits;
          // Fire must only be called while the lock is held, or Monitor.Exit throws.
          Monitor.Enter(typeof(DataInfoMonitor));
        }
      }
    }
  }
}
