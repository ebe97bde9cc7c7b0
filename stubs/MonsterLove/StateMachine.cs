// Stand-in for MonsterLove's StateMachine: calls the owner's <State>_Enter, _Update and _Exit methods, found by name.
using System;
using System.Reflection;
using UnityEngine;

namespace MonsterLove.StateMachine
{
    public class StateMachine<T> where T : struct, Enum
    {
        private readonly MonoBehaviour owner;
        private bool hasState;
        private T state;
        private Action update;

        private StateMachine(MonoBehaviour owner)
        {
            this.owner = owner;
        }

        // A runner component on the owner's object calls the state's _Update each frame.
        public static StateMachine<T> Initialize(MonoBehaviour owner)
        {
            StateMachine<T> fsm = new StateMachine<T>(owner);
            owner.gameObject.AddComponent<StateMachineRunner>().tick = () => fsm.update?.Invoke();
            return fsm;
        }

        public T State
        {
            get { return state; }
        }

        public void ChangeState(T next)
        {
            if (hasState)
            {
                Find(state + "_Exit")?.Invoke();
            }
            hasState = true;
            state = next;
            update = Find(next + "_Update");
            Find(next + "_Enter")?.Invoke();
        }

        // The owner's method of that name, private or not, on its class or a base class; null if none.
        private Action Find(string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                MethodInfo m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return (Action)Delegate.CreateDelegate(typeof(Action), owner, m);
                }
            }
            return null;
        }
    }

    internal class StateMachineRunner : MonoBehaviour
    {
        internal Action tick;

        private void Update()
        {
            tick?.Invoke();
        }
    }
}
