/*
 * Delegate types for callbacks with no argument, an int or a bool, plus UnityEvent subclasses the
 * inspector can serialize.
 */
using System;
using UnityEngine.Events;

namespace CallbackType
{
    public delegate void CallbackV();
    public delegate void CallbackI(int value);
    public delegate void CallbackB(bool value);

    [Serializable]
    public class UnityEventV : UnityEvent
    {
    }

    [Serializable]
    public class UnityEventI : UnityEvent<int>
    {
    }
}
