/// <summary>
/// Holds an integer state and, when a new value differs from the current one, calls the callback
/// with the old and new values before storing it; setting the same value does nothing. Read as a
/// bool, 0 is false and anything else is true, so the default -1 reads true; writing true stores 1.
/// </summary>
public class RFC_State
{
    public delegate void ChangeStateDelegate(int oldState, int newState);
    public ChangeStateDelegate changeStateDelegate;

    public RFC_State(ChangeStateDelegate callback, int defaultState = -1)
    {
        changeStateDelegate = callback;
        mState = defaultState;
    }

    private int mState;
    public int state
    {
        get { return mState; }
        set
        {
            if (mState == value)
                return;
            if (changeStateDelegate != null)
                changeStateDelegate.Invoke(mState, value);
            mState = value;
        }
    }

    public bool stateBool
    {
        get { return mState != 0; }
        set { state = (value) ? 1 : 0; }
    }

}
