/*
 * Runs a callback after a delay and then keeps re-arming it, so each firing is scheduled one at a
 * time rather than on a fixed period. The System.Threading.Timer is always created or changed with
 * a zero period. After the callback returns, TimerCallback_Proc schedules the next firing: a
 * pending one-time interval if one was set, otherwise Interval. Requests made while the callback
 * is running are not applied to the timer; they take effect at that re-arm. Nothing fires until
 * Start is called. Stop and Dispose clear IsStarted and dispose the timer.
 */
using System;
using System.Threading;
namespace Evtaria.Common.Timer
{
    public class CallbackTimer : IDisposable
    {
        /// <summary>
        /// Null whenever no firing is pending; reads and replacements happen under m_synchTimer.
        /// </summary>
        private System.Threading.Timer m_Timer;

        public bool IsStarted { get; private set; }
        public bool IsTimerRunning
        {
            get
            {
                lock (this.m_synchTimer)
                {
                    return this.m_Timer != null;
                }
            }
        }
        /// <summary>
        /// True while the user callback runs, so that Change, Start and SetNextOneTimeInterval
        /// leave re-arming to TimerCallback_Proc.
        /// </summary>
        private bool m_bIsInCallBack;

        /// <summary>
        /// Holds a one-off interval requested during the callback; TimerCallback_Proc uses it once
        /// in place of Interval and then clears it.
        /// </summary>
        private TimeSpan? m_tsNextOneTimeInterval;

        public TimerCallback Callback { get; private set; }
        public object State { get; private set; }

        public long DelayInMilliseconds
        {
            get
            {
                // A value of -1 means no delay is set, matching how the long overload of Change
                // treats negative input.
                if (!this.Delay.HasValue)
                {
                    return -1L;
                }
                return (long)this.Delay.Value.TotalMilliseconds;
            }
        }

        public long IntervalInMilliseconds
        {
            get
            {
                if (!this.Interval.HasValue)
                {
                    return -1L;
                }
                return (long)this.Interval.Value.TotalMilliseconds;
            }
        }
        public TimeSpan? Delay { get; private set; }
        public TimeSpan? Interval { get; private set; }
        public void Change(long lDelay, long lInterval)
        {
            // Negative values become null; for example, Change(500, -1) fires once after 500 ms,
            // and the null Interval then disposes the timer.
            this.Change((lDelay >= 0L) ? new TimeSpan?(TimeSpan.FromMilliseconds((double)lDelay)) : null, (lInterval >= 0L) ? new TimeSpan?(TimeSpan.FromMilliseconds((double)lInterval)) : null);
        }
        public void Change(TimeSpan? tsDelay, TimeSpan? tsInterval)
        {
            this.Delay = tsDelay;
            this.Interval = tsInterval;
            // Before Start this only stores the values. Once started, the countdown restarts from
            // the new delay.
            if (this.IsStarted && !this.m_bIsInCallBack)
            {
                this.StartOrChangeTimer(tsDelay);
            }
        }
        public void SetNextOneTimeInterval(long lInterval)
        {
            // Zero or negative values are ignored.
            if (lInterval <= 0L)
            {
                return;
            }
            this.SetNextOneTimeInterval(new TimeSpan?(TimeSpan.FromMilliseconds((double)lInterval)));
        }
        public void SetNextOneTimeInterval(TimeSpan? tsInterval)
        {
            if (!tsInterval.HasValue)
            {
                return;
            }
            // When the timer is not started, the request is discarded rather than kept for later.
            if (this.IsStarted)
            {
                if (!this.m_bIsInCallBack)
                {
                    this.StartOrChangeTimer(tsInterval);
                    return;
                }
                // Applied after the running callback returns, replacing Interval for that one
                // re-arm.
                this.m_tsNextOneTimeInterval = tsInterval;
            }
        }
        public CallbackTimer(TimerCallback callback, object state) : this(callback, state, default(TimeSpan?), default(TimeSpan?))
        {
        }

        private object m_synchTimer = new object();

        public CallbackTimer(TimerCallback callback, object state, TimeSpan? tsDelay, TimeSpan? tsInterval)
        {
            this.IsStarted = false;
            // IsStarted is false here, so Change only records the delay and interval.
            this.Change(tsDelay, tsInterval);
            this.Callback = callback;
            this.State = state;
        }
        public CallbackTimer(TimerCallback callback, object state, long lDelay, long lInterval)
        {
            this.IsStarted = false;
            this.Change(lDelay, lInterval);
            this.Callback = callback;
            this.State = state;
        }
        ~CallbackTimer()
        {
            this.Dispose();
        }
        public void Start()
        {
            this.IsStarted = true;
            // While inside the callback, TimerCallback_Proc re-arms on its own once the callback
            // returns.
            if (!this.m_bIsInCallBack)
            {
                this.StartOrChangeTimer(this.Delay);
            }
        }
        public void Stop()
        {
            this.IsStarted = false;
            this.StopTimer();
        }
        private void StopTimer()
        {
            lock (this.m_synchTimer)
            {
                if (this.m_Timer != null)
                {
                    this.m_Timer.Dispose();
                    this.m_Timer = null;
                }
            }
        }
        private void StartOrChangeTimer(TimeSpan? tsDelay)
        {
            lock (this.m_synchTimer)
            {
                // A null delay means no further firing, so any pending timer is released.
                if (!tsDelay.HasValue)
                {
                    if (this.m_Timer != null)
                    {
                        this.m_Timer.Dispose();
                        this.m_Timer = null;
                    }
                }
                else if (this.m_Timer != null)
                {
                    // A zero period keeps each firing one-shot; the next firing is scheduled only
                    // by the re-arm after the callback.
                    this.m_Timer.Change(tsDelay.Value, TimeSpan.Zero);
                }
                else if (this.IsStarted)
                {
                    // A new timer is created only while started, so a late re-arm after Stop does
                    // not bring the timer back.
                    this.m_Timer = new System.Threading.Timer(new TimerCallback(this.TimerCallback_Proc), this.State, tsDelay.Value, TimeSpan.Zero);
                }
            }
        }
        private void TimerCallback_Proc(object state)
        {
            this.m_bIsInCallBack = true;
            if (this.Callback != null)
            {
                this.Callback(state);
            }
            this.m_bIsInCallBack = false;
            // If Stop or Dispose ran during the callback, nothing is re-armed.
            if (this.IsStarted)
            {
                if (this.m_tsNextOneTimeInterval.HasValue)
                {
                    this.StartOrChangeTimer(new TimeSpan?(this.m_tsNextOneTimeInterval.Value));
                    this.m_tsNextOneTimeInterval = default(TimeSpan?);
                    return;
                }
                this.StartOrChangeTimer(this.Interval);
            }
        }
        public void Dispose()
        {
            lock (this.m_synchTimer)
            {
                this.IsStarted = false;
                if (this.m_Timer != null)
                {
                    this.m_Timer.Dispose();
                    this.m_Timer = null;
                }
            }
            // A firing already queued finds no callback, and because IsStarted is false it does
            // not re-arm.
            this.Callback = null;
        }
    }
}
