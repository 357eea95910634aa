using System;
using System.Collections.Generic;

namespace BelmeZa
{
    /// <summary>
    /// States keyed by enum values, each with optional OnEnter, Update and OnExit actions. SetState
    /// runs the current state's OnExit, makes the new state current, then runs its OnEnter, which may
    /// itself set another state. SMUpdate runs the current state's Update.
    /// </summary>
    public class StateMachine
    {
        public enum TypeActionState
        {
            OnEnter,
            Update,
            OnExit,
        }

        private readonly Dictionary<Enum, Action[]> m_States = new Dictionary<Enum, Action[]>();

        public Enum CurrentState { get; private set; }

        public void AddStates(Enum[] aStates)
        {
            foreach (Enum lState in aStates)
            {
                GetActions(lState);
            }
        }

        public void AddState(Enum aState, TypeActionState aType, Action aAction)
        {
            GetActions(aState)[(int)aType] += aAction;
        }

        public void SetState(Enum aState)
        {
            if (CurrentState != null)
            {
                Run(CurrentState, TypeActionState.OnExit);
            }
            CurrentState = aState;
            Run(aState, TypeActionState.OnEnter);
        }

        public void SMUpdate()
        {
            if (CurrentState != null)
            {
                Run(CurrentState, TypeActionState.Update);
            }
        }

        private Action[] GetActions(Enum aState)
        {
            Action[] lActions;
            if (!m_States.TryGetValue(aState, out lActions))
            {
                lActions = new Action[3];
                m_States.Add(aState, lActions);
            }
            return lActions;
        }

        private void Run(Enum aState, TypeActionState aType)
        {
            Action lAction = GetActions(aState)[(int)aType];
            if (lAction != null)
            {
                lAction();
            }
        }
    }
}
