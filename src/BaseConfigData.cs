/*
 * Base record for config rows: an integer Id plus an Init hook that subclasses may override.
 */
using UnityEngine;

public abstract class BaseConfigData
{
    public int Id;
    public virtual void Init()
    {

    }


}
