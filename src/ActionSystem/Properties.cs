/*
 * Builds nested action trees. Each Action helper creates one child (property tween, sequence,
 * group, delay or function call), adds it to the given ActionSequence or ActionGroup through
 * AddAction, and mostly returns it so the caller can configure it or nest more actions.
 * ActionExtensions gives each GameObject one ObjectActions component and hands back its
 * ActionGroup, creating the component on first use. Property<T> bundles a getter and a setter
 * delegate so a tween can read and write a value it does not own.
 */
using System;
using UnityEngine;

namespace ActionSystem
{
    //Some small wrapper functions.
    internal static class Action
    {
        /// <summary>
        /// property is a Property wrapper, so the tween reads and writes the target through its
        /// getter and setter rather than through a copied value.
        /// </summary>
        public static ActionProperty<T> Property<T>(ActionSequence seq, Property<T> property, T endVal, double duration, Curve ease)
        {
            // The instance added to the sequence is the same one returned, so later changes made
            // by the caller affect the queued action.
            ActionProperty<T> action = new ActionProperty<T>(property, endVal, duration, ease);
            seq.AddAction(action);

            //Return the action for potential later usage
            return action;
        }
        /// <summary>
        /// Identical to the sequence overload except that the tween is added to a group.
        /// </summary>
        public static ActionProperty<T> Property<T>(ActionGroup grp, Property<T> property, T endVal, double duration, Curve ease)
        {
            ActionProperty<T> action = new ActionProperty<T>(property, endVal, duration, ease);
            grp.AddAction(action);

            //Return the action for potential later usage
            return action;
        }
        /// <summary>
        /// looping is passed to the new sequence only. The returned child is where the caller adds
        /// further actions, because it is already attached to seq.
        /// </summary>
        public static ActionSequence Sequence(ActionSequence seq, bool looping = false)
        {
            ActionSequence childSeq = new ActionSequence(looping);
            seq.AddAction(childSeq);

            return childSeq;//Return childSeq for potential later usage
        }
        /// <summary>
        /// Same as above, but the child sequence is attached to a group.
        /// </summary>
        public static ActionSequence Sequence(ActionGroup grp, bool looping = false)
        {
            ActionSequence childSeq = new ActionSequence(looping);
            grp.AddAction(childSeq);

            return childSeq;//Return childSeq for potential later usage
        }

        /// <summary>
        /// Nests a new group inside a sequence and returns it so actions can be added to the group.
        /// </summary>
        public static ActionGroup Group(ActionSequence seq, bool looping = false)
        {
            ActionGroup grp = new ActionGroup(looping);
            seq.AddAction(grp);

            return grp;
        }
        /// <summary>
        /// Nests a group directly inside another group.
        /// </summary>
        public static ActionGroup Group(ActionGroup grp, bool looping = false)
        {
            ActionGroup childGrp = new ActionGroup(looping);
            grp.AddAction(childGrp);

            return childGrp;
        }

        /// <summary>
        /// With the default delayTime of 0, a zero-length delay is added.
        /// </summary>
        public static ActionDelay Delay(ActionSequence seq, double delayTime = 0)
        {
            ActionDelay action = new ActionDelay(delayTime);
            seq.AddAction(action);

            return action;
        }
        /// <summary>
        /// Same delay, added to a group instead of a sequence.
        /// </summary>
        public static ActionDelay Delay(ActionGroup grp, double delayTime = 0)
        {
            ActionDelay action = new ActionDelay(delayTime);
            grp.AddAction(action);

            return action;
        }

        //Dynamic
        public static ActionDynamicCall Call(ActionSequence seq, System.Delegate function)
        {
            // The delegate is stored untyped in ActionDynamicCall. Unlike the typed void overloads
            // below, this overload returns the action.
            ActionDynamicCall action = new ActionDynamicCall(function);
            seq.AddAction(action);

            return action;
        }

        //For calling functions that doesn't belong to an object
        //void
        public static void Call(ActionSequence seq, System.Action function)
        {
            // Returns nothing, so the caller gets no handle to the queued ActionCall.
            ActionCall action = new ActionCall(function);
            seq.AddAction(action);
        }
        /// <summary>
        /// arg1 is evaluated when this method runs, not when the action later fires. A value passed
        /// here is therefore fixed at build time.
        /// </summary>
        public static void Call<T1>(ActionSequence seq, System.Action<T1> function, T1 arg1)
        {
            ActionCall<T1> action = new ActionCall<T1>(function, arg1);
            seq.AddAction(action);
        }
        /// <summary>
        /// Same as above with two arguments, both fixed when queued.
        /// </summary>
        public static void Call<T1, T2>(ActionSequence seq, System.Action<T1, T2> function, T1 arg1, T2 arg2)
        {
            ActionCall<T1, T2> action = new ActionCall<T1, T2>(function, arg1, arg2);
            seq.AddAction(action);
        }
        public static void Call<T1, T2, T3>(ActionSequence seq, System.Action<T1, T2, T3> function, T1 arg1, T2 arg2, T3 arg3)
        {
            ActionCall<T1, T2, T3> action = new ActionCall<T1, T2, T3>(function, arg1, arg2, arg3);
            seq.AddAction(action);
        }
        public static void Call<T1, T2, T3, T4>(ActionSequence seq, System.Action<T1, T2, T3, T4> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            ActionCall<T1, T2, T3, T4> action = new ActionCall<T1, T2, T3, T4>(function, arg1, arg2, arg3, arg4);
            seq.AddAction(action);
        }

        /// <summary>
        /// The ActionReturnCall is returned so the caller keeps a handle on the action that wraps
        /// the function.
        /// </summary>
        public static ActionReturnCall<TReturn> ReturnCall<TReturn>(ActionSequence seq, System.Func<TReturn> function)
        {
            ActionReturnCall<TReturn> action = new ActionReturnCall<TReturn>(function);
            seq.AddAction(action);

            return action;
        }
        /// <summary>
        /// Arguments are captured at build time, as in the void Call overloads.
        /// </summary>
        public static ActionReturnCall<T1, TReturn> ReturnCall<T1, TReturn>(ActionSequence seq, System.Func<T1, TReturn> function, T1 arg1)
        {
            ActionReturnCall<T1, TReturn> action = new ActionReturnCall<T1, TReturn>(function, arg1);
            seq.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, T2, TReturn> ReturnCall<T1, T2, TReturn>(ActionSequence seq, System.Func<T1, T2, TReturn> function, T1 arg1, T2 arg2)
        {
            ActionReturnCall<T1, T2, TReturn> action = new ActionReturnCall<T1, T2, TReturn>(function, arg1, arg2);
            seq.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, T2, T3, TReturn> ReturnCall<T1, T2, T3, TReturn>(ActionSequence seq, System.Func<T1, T2, T3, TReturn> function, T1 arg1, T2 arg2, T3 arg3)
        {
            ActionReturnCall<T1, T2, T3, TReturn> action = new ActionReturnCall<T1, T2, T3, TReturn>(function, arg1, arg2, arg3);
            seq.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, T2, T3, T4, TReturn> ReturnCall<T1, T2, T3, T4, TReturn>(ActionSequence seq, System.Func<T1, T2, T3, T4, TReturn> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            ActionReturnCall<T1, T2, T3, T4, TReturn> action = new ActionReturnCall<T1, T2, T3, T4, TReturn>(function, arg1, arg2, arg3, arg4);
            seq.AddAction(action);

            return action;
        }

        //For group

        //Dynamic
        public static ActionDynamicCall Call(ActionGroup grp, System.Delegate function)
        {
            // Group version of the untyped call, also returning the action.
            ActionDynamicCall action = new ActionDynamicCall(function);
            grp.AddAction(action);

            return action;
        }

        //For calling functions that doesn't belong to an object
        //void
        public static void Call(ActionGroup grp, System.Action function)
        {
            // Group counterparts of the void Call overloads, also returning nothing.
            ActionCall action = new ActionCall(function);
            grp.AddAction(action);
        }
        public static void Call<T1>(ActionGroup grp, System.Action<T1> function, T1 arg1)
        {
            ActionCall<T1> action = new ActionCall<T1>(function, arg1);
            grp.AddAction(action);
        }
        public static void Call<T1, T2>(ActionGroup grp, System.Action<T1, T2> function, T1 arg1, T2 arg2)
        {
            ActionCall<T1, T2> action = new ActionCall<T1, T2>(function, arg1, arg2);
            grp.AddAction(action);
        }
        public static void Call<T1, T2, T3>(ActionGroup grp, System.Action<T1, T2, T3> function, T1 arg1, T2 arg2, T3 arg3)
        {
            ActionCall<T1, T2, T3> action = new ActionCall<T1, T2, T3>(function, arg1, arg2, arg3);
            grp.AddAction(action);
        }
        public static void Call<T1, T2, T3, T4>(ActionGroup grp, System.Action<T1, T2, T3, T4> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            ActionCall<T1, T2, T3, T4> action = new ActionCall<T1, T2, T3, T4>(function, arg1, arg2, arg3, arg4);
            grp.AddAction(action);
        }

        /// <summary>
        /// Group counterparts of ReturnCall, each returning the created action.
        /// </summary>
        public static ActionReturnCall<TReturn> ReturnCall<TReturn>(ActionGroup grp, System.Func<TReturn> function)
        {
            ActionReturnCall<TReturn> action = new ActionReturnCall<TReturn>(function);
            grp.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, TReturn> ReturnCall<T1, TReturn>(ActionGroup grp, System.Func<T1, TReturn> function, T1 arg1)
        {
            ActionReturnCall<T1, TReturn> action = new ActionReturnCall<T1, TReturn>(function, arg1);
            grp.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, T2, TReturn> ReturnCall<T1, T2, TReturn>(ActionGroup grp, System.Func<T1, T2, TReturn> function, T1 arg1, T2 arg2)
        {
            ActionReturnCall<T1, T2, TReturn> action = new ActionReturnCall<T1, T2, TReturn>(function, arg1, arg2);
            grp.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, T2, T3, TReturn> ReturnCall<T1, T2, T3, TReturn>(ActionGroup grp, System.Func<T1, T2, T3, TReturn> function, T1 arg1, T2 arg2, T3 arg3)
        {
            ActionReturnCall<T1, T2, T3, TReturn> action = new ActionReturnCall<T1, T2, T3, TReturn>(function, arg1, arg2, arg3);
            grp.AddAction(action);

            return action;
        }
        public static ActionReturnCall<T1, T2, T3, T4, TReturn> ReturnCall<T1, T2, T3, T4, TReturn>(ActionGroup grp, System.Func<T1, T2, T3, T4, TReturn> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            ActionReturnCall<T1, T2, T3, T4, TReturn> action = new ActionReturnCall<T1, T2, T3, T4, TReturn>(function, arg1, arg2, arg3, arg4);
            grp.AddAction(action);

            return action;
        }
    }
}

public static class ActionExtensions
{
    /// <summary>
    /// The first call on an object adds ObjectActions. Later calls find that component and return
    /// its same Actions group.
    /// </summary>
    public static ActionSystem.ActionGroup GetActions(this MonoBehaviour me)
    {
        return me.GetOrAddComponent<ObjectActions>().Actions;
    }
    /// <summary>
    /// GameObject form of the same lookup.
    /// </summary>
    public static ActionSystem.ActionGroup GetActions(this GameObject me)
    {
        return me.GetOrAddComponent<ObjectActions>().Actions;
    }

    //Add if missing, see http://answers.unity3d.com/questions/579275/addcomponenttype-if-component-doesnt-exist.html
    public static T GetOrAddComponent<T>(this MonoBehaviour me) where T : Component
    {
        // Forwards through the owning GameObject, so all three overloads share one lookup.
        return me.gameObject.GetOrAddComponent<T>();
    }
    public static T GetOrAddComponent<T>(this GameObject me) where T : Component
    {
        // With T constrained to Component, == uses Unity's overloaded comparison, so a destroyed
        // component also counts as missing and a new one is added.
        T value = me.GetComponent<T>();
        if(value == null)
            value = me.gameObject.AddComponent<T>();
        return value;
    }
    public static T GetOrAddComponent<T>(this Component me) where T : Component
    {
        // Lets any component, not only MonoBehaviours, reach the GameObject overload.
        return me.gameObject.GetOrAddComponent<T>();
    }
}

// A simple class to get around issues with references.
public class Property<T>
{
    // These hold references to the delegates of the privated variable and its accessors.
    private Func<T> Getter;
    private Action<T> Setter;

    /// <summary>
    /// Neither delegate is checked here, so a null one fails only when Get or Set is called.
    /// </summary>
    public Property(Func<T> getter, Action<T> setter)
    {
        this.Getter = getter;
        this.Setter = setter;
        return;
    }

    /// <summary>
    /// The getter runs on every call, so the result reflects the target's current value rather than
    /// a snapshot.
    /// </summary>
    public T Get()
    {
        return this.Getter();
    }
    /// <summary>
    /// Writes go straight through the setter delegate to the wrapped target.
    /// </summary>
    public void Set(T value)
    {
        this.Setter(value);
    }
}
