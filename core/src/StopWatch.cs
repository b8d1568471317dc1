/*
 * Measures wall-clock intervals with DateTime.Now. Start stamps the start time and Stop stamps the
 * end. The two getters give the same interval in different units: measured up to now while
 * running, or fixed at the stop time once stopped.
 */
using System;

public class StopWatch
{
    private DateTime startTime;
    private DateTime stopTime;

    private bool running = false;

    public void Start()
    {
        this.startTime = DateTime.Now;
        this.running = true;
    }

    public void Stop()
    {
        this.stopTime = DateTime.Now;
        this.running = false;
    }

    // elaspsed time in milliseconds
    public double GetElapsedTime()
    {
        TimeSpan interval;
        // While running, repeated calls keep growing. After Stop the result is fixed. Before any
        // Start both stamps are DateTime's default, so the result is 0.
        if (running)
            interval = DateTime.Now - startTime;
        else
            interval = stopTime - startTime;

        return interval.TotalMilliseconds;
    }
    /// <summary>
    /// Same interval as GetElapsedTime, in seconds instead of milliseconds; for example 1500 ms
    /// gives 1.5.
    /// </summary>
    public double GetElapsedTimeSecs()
    {
        TimeSpan interval;
        if (running)
            interval = DateTime.Now - startTime;
        else
            interval = stopTime - startTime;

        return interval.TotalSeconds;
    }
}
