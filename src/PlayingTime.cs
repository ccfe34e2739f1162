/*
 * Measures elapsed play time for a stage on the real-time clock, leaving out time spent suspended.
 * Reset starts the clock. Each Suspend must be matched by Resume, which adds the paused span to
 * the total that PastTimeSec subtracts.
 */
using UnityEngine;

public class PlayingTime
{
    private float startStageTimeSec;
    private float suspendTimeSecTotal;
    private float onPauseTimeSec;

    public long PastTimeSec
    {
        get
        {
            // Truncates to whole seconds: a stage started at 5.0 with 3.5 seconds paused in total
            // gives 12 at 20.9.
            var pastSec = (long)(Time.realtimeSinceStartup - this.startStageTimeSec - this.suspendTimeSecTotal);
            return pastSec;
        }
    }

    public void Reset()
    {
        this.suspendTimeSecTotal = 0.0f;
        this.startStageTimeSec = Time.realtimeSinceStartup;
    }

    public void Suspend()
    {
        this.onPauseTimeSec = Time.realtimeSinceStartup;
    }

    public void Resume()
    {
        this.suspendTimeSecTotal += (Time.realtimeSinceStartup - this.onPauseTimeSec);
        this.onPauseTimeSec = 0.0f;
    }
}
