using System;
using UnityEngine;


/// <summary>
/// Abstract param for abstract camera component so that we don't type cast on the camera components
/// </summary>
[System.Serializable]
public abstract  class AbstractCameraComponentParams
{
    protected AbstractCameraComponentParams(AbstractCameraComponentParams aOther)
    {
    }

    /// <summary>
    /// Returns a copy of the params 
    /// (must be implemented in each params class)
    /// </summary>
    /// <returns></returns>
    public virtual AbstractCameraComponentParams Clone()
    {
        // Every concrete params class must override this; the base always throws.
        throw new NotSupportedException("Clone must be implemented by each params class");
    }
}
