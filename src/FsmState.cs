/*
 * Base class for a state in a finite state machine. Each state keeps its own map from transitions
 * to target state IDs. A state asks to switch by raising OnChangeTransition, and whoever handles
 * it can look up the target with GetOutputState. Subclasses implement Act and fill the map in
 * AddStateTransition. DoBeforeEntering and DoBeforeLeaving keep IsCurrentState in step.
 */
using System;
using System.Collections.Generic;

public abstract class FsmState
{
    protected StateID StateId;
    public Action<Transition> OnChangeTransition;
    protected Dictionary<Transition, StateID> Map = new Dictionary<Transition, StateID>();
    public StateID FsmStateId { get { return StateId; } }

    public bool IsCurrentState { get; protected set; }
    public float ReasonTime { get; set; }

    /// <summary>
    /// By default any transition is allowed, and subclasses can override this to refuse one.
    /// </summary>
    public virtual bool OnCheckAllowChangeState(Transition nextTransition)
    {
        return true;
    }

    /// <summary>
    /// Null transitions and null states are ignored, and the first mapping for a transition wins.
    /// Later adds for the same transition are dropped without error.
    /// </summary>
    public void AddTransition(Transition trans, StateID idType)
    {
        if (trans == Transition.NullTransition)
            return;
        if (idType == StateID.NullStateId)
            return;
        if (Map.ContainsKey(trans))
            return;
        Map.Add(trans, idType);
    }

    public void DeleteTransition(Transition trans)
    {
        if (trans == Transition.NullTransition)
            return;

        if (Map.ContainsKey(trans))
        {
            Map.Remove(trans);
            return;
        }
    }

    public StateID GetOutputState(Transition trans)
    {
        // An unmapped transition returns NullStateId instead of throwing.
        return Map.ContainsKey(trans) ? Map[trans] : StateID.NullStateId;
    }

    public virtual void DoBeforeEntering()
    {
        IsCurrentState = true;
    }

    public virtual void DoBeforeLeaving()
    {
        IsCurrentState = false;
    }

    public abstract void Act();

    public virtual void Reason()
    {
    }

    protected abstract void AddStateTransition();

    /// <summary>
    /// Nothing happens when no handler is attached.
    /// </summary>
    protected void ChangeTransition(Transition Transition)
    {
        if (OnChangeTransition != null)
        {
            OnChangeTransition(Transition);
        }
    }

}
