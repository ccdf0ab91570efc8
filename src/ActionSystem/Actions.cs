using System;
using System.Collections.Generic;

namespace ActionSystem
{
    /// <summary>
    /// Common base of everything a sequence or group can hold. Update advances the action by dt
    /// seconds and answers true once it has finished; Reset makes it run again (looping).
    /// </summary>
    public abstract class ActionBase
    {
        public bool Finished { get; protected set; }

        public bool Update(double dt)
        {
            if (!Finished)
                Finished = Step(dt);
            return Finished;
        }

        protected abstract bool Step(double dt);

        public virtual void Reset()
        {
            Finished = false;
        }
    }

    /// <summary>
    /// Runs its actions one after another; an action that finishes hands over to the next in the
    /// same frame. A looping sequence starts over from the first action (on the next frame).
    /// </summary>
    public class ActionSequence : ActionBase
    {
        private List<ActionBase> actions = new List<ActionBase>();
        private int current;
        private bool looping;

        public ActionSequence(bool looping)
        {
            this.looping = looping;
        }

        public void AddAction(ActionBase action)
        {
            // New work opens a finished container again (an object's actions take more later).
            actions.Add(action);
            Finished = false;
        }

        protected override bool Step(double dt)
        {
            while (current < actions.Count && actions[current].Update(dt))
            {
                current++;
                dt = 0;
            }
            if (current < actions.Count || !looping)
                return current >= actions.Count;

            Reset();
            return false;
        }

        public override void Reset()
        {
            base.Reset();
            current = 0;
            foreach (ActionBase action in actions)
                action.Reset();
        }
    }

    /// <summary>
    /// Runs its actions together; it has finished once all of them have. A looping group starts
    /// them all over once the last one finishes.
    /// </summary>
    public class ActionGroup : ActionBase
    {
        private List<ActionBase> actions = new List<ActionBase>();
        private bool looping;

        public ActionGroup(bool looping)
        {
            this.looping = looping;
        }

        public void AddAction(ActionBase action)
        {
            // New work opens a finished container again (an object's actions take more later).
            actions.Add(action);
            Finished = false;
        }

        protected override bool Step(double dt)
        {
            // A copy, so actions added by a running call wait for the next frame.
            bool done = true;
            foreach (ActionBase action in actions.ToArray())
                done &= action.Update(dt);
            if (!done || !looping)
                return done;

            Reset();
            return false;
        }

        public override void Reset()
        {
            base.Reset();
            foreach (ActionBase action in actions)
                action.Reset();
        }
    }

    /// <summary>
    /// Waits the given number of seconds; 0 finishes at once.
    /// </summary>
    public class ActionDelay : ActionBase
    {
        private double duration;
        private double elapsed;

        public ActionDelay(double seconds)
        {
            duration = seconds;
        }

        protected override bool Step(double dt)
        {
            elapsed += dt;
            return elapsed >= duration;
        }

        public override void Reset()
        {
            base.Reset();
            elapsed = 0;
        }
    }

    /// <summary>
    /// Calls a function once and finishes; the typed versions hold the arguments given at queue time.
    /// </summary>
    public class ActionCall : ActionBase
    {
        private System.Action function;

        public ActionCall(System.Action function)
        {
            this.function = function;
        }

        protected override bool Step(double dt)
        {
            function();
            return true;
        }
    }

    public class ActionCall<T1> : ActionCall
    {
        public ActionCall(System.Action<T1> function, T1 arg1)
            : base(() => function(arg1)) { }
    }

    public class ActionCall<T1, T2> : ActionCall
    {
        public ActionCall(System.Action<T1, T2> function, T1 arg1, T2 arg2)
            : base(() => function(arg1, arg2)) { }
    }

    public class ActionCall<T1, T2, T3> : ActionCall
    {
        public ActionCall(System.Action<T1, T2, T3> function, T1 arg1, T2 arg2, T3 arg3)
            : base(() => function(arg1, arg2, arg3)) { }
    }

    public class ActionCall<T1, T2, T3, T4> : ActionCall
    {
        public ActionCall(System.Action<T1, T2, T3, T4> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
            : base(() => function(arg1, arg2, arg3, arg4)) { }
    }

    /// <summary>
    /// Calls a delegate of any signature, without arguments.
    /// </summary>
    public class ActionDynamicCall : ActionBase
    {
        private Delegate function;

        public ActionDynamicCall(Delegate function)
        {
            this.function = function;
        }

        protected override bool Step(double dt)
        {
            function.DynamicInvoke();
            return true;
        }
    }

    /// <summary>
    /// Calls a function once and keeps what it returned in Result.
    /// </summary>
    public class ActionReturnCall<TReturn> : ActionBase
    {
        private Func<TReturn> function;
        public TReturn Result { get; private set; }

        public ActionReturnCall(Func<TReturn> function)
        {
            this.function = function;
        }

        protected override bool Step(double dt)
        {
            Result = function();
            return true;
        }
    }

    public class ActionReturnCall<T1, TReturn> : ActionReturnCall<TReturn>
    {
        public ActionReturnCall(Func<T1, TReturn> function, T1 arg1)
            : base(() => function(arg1)) { }
    }

    public class ActionReturnCall<T1, T2, TReturn> : ActionReturnCall<TReturn>
    {
        public ActionReturnCall(Func<T1, T2, TReturn> function, T1 arg1, T2 arg2)
            : base(() => function(arg1, arg2)) { }
    }

    public class ActionReturnCall<T1, T2, T3, TReturn> : ActionReturnCall<TReturn>
    {
        public ActionReturnCall(Func<T1, T2, T3, TReturn> function, T1 arg1, T2 arg2, T3 arg3)
            : base(() => function(arg1, arg2, arg3)) { }
    }

    public class ActionReturnCall<T1, T2, T3, T4, TReturn> : ActionReturnCall<TReturn>
    {
        public ActionReturnCall(Func<T1, T2, T3, T4, TReturn> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
            : base(() => function(arg1, arg2, arg3, arg4)) { }
    }

    /// <summary>
    /// Eases a property from the value it holds when the action starts to end over duration
    /// seconds, sampling the curve (a SampleCurve of T) each frame; it ends on end exactly.
    /// </summary>
    public class ActionProperty<T> : ActionBase
    {
        private Property<T> property;
        private T start;
        private T end;
        private double duration;
        private Func<double, T, T, double, T> sample;
        private double elapsed;
        private bool started;

        public ActionProperty(Property<T> property, T end, double duration, Curve ease)
        {
            this.property = property;
            this.end = end;
            this.duration = duration;
            this.sample = ((SampleCurve<T>)ease).Sample;
        }

        protected override bool Step(double dt)
        {
            // The start value is read once, on the first run, so a loop replays the same tween.
            if (!started)
            {
                start = property.Get();
                started = true;
            }
            else
            {
                elapsed += dt;
            }

            if (elapsed >= duration)
            {
                property.Set(end);
                return true;
            }
            property.Set(sample(elapsed, start, end, duration));
            return false;
        }

        public override void Reset()
        {
            base.Reset();
            elapsed = 0;
        }
    }
}
