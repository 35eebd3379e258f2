/*
 * Base whose Update calls whatever method a subclass stores in updateDelegate, so a subclass
 * changes its per-frame behaviour by swapping the delegate.
 */
using UnityEngine;

public class MonoWithUpdateDelegate<T> : MonoBehaviour where T : class
{
    protected delegate void UpdateDelegate();

    protected UpdateDelegate updateDelegate;

    public bool isIgnoreTimeScale;

    public float deltaTime
    {
        get
        {
            // Time.smoothDeltaTime averages recent frames, so it reacts to a single slow frame
            // more gently than Time.deltaTime does.
            return isIgnoreTimeScale ? JalratraIgnoreTimeScale.Shared.realTimeDelta : Time.smoothDeltaTime;
        }
    }

    protected virtual void Update()
    {
        if (updateDelegate != null)
        {
            updateDelegate();
        }
    }
}
