/*
 * Abstract base for grid cells with a LOCKED, UNLOCKED or SELECTED state. SetState stores the
 * state, runs the subclass callback, then turns colliders back on.
 */
using UnityEngine;

public abstract class LGGridContainer : MonoBehaviour
{
    public enum enSTATE
    {
        LOCKED,
        UNLOCKED,
        SELECTED
            
    }

    protected enSTATE _state;

    protected abstract void SetStateCallback();


    public void SetState( enSTATE state )
    {
        _state = state;
        SetStateCallback();
        EnableColliders( true );
    }

    public abstract void EnableColliders( bool enable );
}
