namespace Brasaza
{
    /// <summary>
    /// Countdown timer driven by the caller: each Update subtracts the given delta. It starts
    /// counting as soon as it is constructed.
    /// </summary>
    public class Timer
    {
        private float duration_;
        private float timeLeft_;
        private bool active_;

        // Records which clock the owner means to feed; Update uses whatever delta it is given.
        private bool unscaledTime_;

        public Timer(float duration, bool unscaledTime = false)
        {
            duration_ = duration;
            unscaledTime_ = unscaledTime;
            Start();
        }

        /// <summary>
        /// Restarts the countdown from the full duration and reactivates the timer.
        /// </summary>
        public void Start()
        {
            timeLeft_ = System.Math.Max(0f, duration_);
            active_ = true;
        }

        /// <summary>
        /// Changes the duration used by the next Start; the running countdown is not touched.
        /// </summary>
        public void Set(float duration)
        {
            duration_ = duration;
        }

        /// <summary>
        /// Counts down by dt and returns the time left, which stays exactly 0 once run out. A
        /// deactivated timer does not count and returns its time left unchanged.
        /// </summary>
        public float Update(float dt)
        {
            if (active_)
                timeLeft_ = System.Math.Max(0f, timeLeft_ - dt);
            return timeLeft_;
        }

        public float TimeLeft()
        {
            return timeLeft_;
        }

        // True from construction or Start until Deactivate; running out does not deactivate.
        public bool IsActive()
        {
            return active_;
        }

        // Stops the countdown until the next Start.
        public void Deactivate()
        {
            active_ = false;
        }
    }
}
