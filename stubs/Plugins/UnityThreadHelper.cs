// Stand-in for the UnityThreadHelper plugin: runs actions queued from any thread on the main thread at the next frame.
using System;
using UnityEngine;

public static class UnityThreadHelper
{
    private static readonly UnityThreading.Dispatcher dispatcher = new UnityThreading.Dispatcher();

    public static UnityThreading.Dispatcher Dispatcher
    {
        get { return dispatcher; }
    }
}

namespace UnityThreading
{
    public class Dispatcher
    {
        public void Dispatch(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            Engine.MainThreadQueue.Enqueue(action);
        }
    }
}
