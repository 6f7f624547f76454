/*
 * Abstract base that gives subclasses a parameterless event delegate type and a helper that calls
 * such a delegate only when it is non-null.
 */
using UnityEngine;

public abstract class CommonManager
{

    public delegate void CommonEventDelegate();
    protected CommonManager()
    {

    }


    protected static void InvokeEvent(CommonEventDelegate eventToInvoke)
    {
        if (eventToInvoke != null)
        {
            eventToInvoke();
        }
    }
}
