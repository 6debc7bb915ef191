using System.Collections.Generic;

/// <summary>
/// States are keyed by ID with one current state; each state's OnChangeTransition is wired to
/// PerformTransition in AddState.
/// </summary>
public class FSMSystem
{   
    private StateID m_currentStateID;

    private FsmState m_currentState;

    public System.Action<StateID, StateID> OnStateChanged;

	public System.Func<Transition, bool> AllowStateChange;

	public FSMSystem()
    {
        States = new List<FsmState>();
    }

    public List<FsmState> States { get; private set; }

    public StateID CurrentStateID
    {
        get { return m_currentStateID; }
    }

    public FsmState CurrentState
    {
        get { return m_currentState; }
    }

    public void AddState(FsmState s)
    {
        if (s == null)
        {
            return;
        }

        // First State inserted is also the Initial state,
	    //   the state the machine is in when the simulation begins
        foreach (FsmState state in States)
        {
            // A duplicate ID is ignored and its state is never subscribed.
            if (state.FsmStateId == s.FsmStateId)
            {
                return;
            }
        }
        s.OnChangeTransition += PerformTransition;

        // The first state added becomes current without DoBeforeEntering being called.
        if (States.Count == 0)
        {
            States.Add(s);
            m_currentState = s;
            m_currentStateID = s.FsmStateId;
            return;
        }

        // Add the state to the List
        States.Add(s);
    }

    public void DeleteState(StateID id)
    {
        if (id == StateID.NullStateId)
        {
            return;
        }

        // Search the List and delete the state if it's inside it
        foreach (FsmState state in States)
        {
            if (state.FsmStateId == id)
            {
                // Return right after Remove so the foreach never resumes over the changed list.
                States.Remove(state);
                return;
            }
        }
    }

    /// <summary>
    /// This method places the FSMSystem in a new state depending on the 
    /// transition passed
    /// </summary>
    public void PerformTransition(Transition trans)
    {
        // Do nothing if there's no effect
        if (trans == Transition.NullTransition)
        {
            // Reports NullStateId as the new state but keeps the current one.
            if (OnStateChanged != null)
            {
                OnStateChanged(m_currentState.FsmStateId, StateID.NullStateId);
            }
            return;
        }

        // Check if the currentState has the transition passed as argument
        StateID stateID = m_currentState.GetOutputState(trans);

        // The lookup above needs at least one added state; NullStateId means no such transition,
        // so nothing changes.
        if (stateID == StateID.NullStateId)
        {
            return;
        }

        // The veto runs only after the current state maps the transition, and before any leave or
        // enter hook.
        if ((AllowStateChange != null && !AllowStateChange(trans)) || !m_currentState.OnCheckAllowChangeState(trans))
        {
            return;
        }

        // Update the currentStateID and currentState, if the target state was added
        foreach (FsmState state in States)
        {
            if (state.FsmStateId == stateID)
            {
                m_currentStateID = stateID;
                // The old state's leave hook runs first, then the new state's enter hook, then
                // OnStateChanged with both IDs.
                var prevState = m_currentState;
                // Do the post processing of the state before setting the new one

                m_currentState.DoBeforeLeaving();
                m_currentState = state;

                // Reset the state to its desired condition before it can reason or act
                m_currentState.DoBeforeEntering();

                if (OnStateChanged != null)
                {
                    OnStateChanged(prevState.FsmStateId, state.FsmStateId);
                }
            }
        }
    }

	/// <summary>
	/// FindState
	/// </summary>
	public FsmState FindState(StateID id)
	{
        // Null when no state has the ID.
        FsmState state = null;
        foreach (FsmState tmp in States)
        {
            if (tmp.FsmStateId == id)
            {
                state = tmp;
                break;
            }
        }
        return state;
	}
}
