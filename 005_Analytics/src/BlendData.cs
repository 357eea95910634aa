/*
 * Tracks one camera blend by adding frame time in UpdateBlend and turning the elapsed time into a
 * 0 to 1 ratio through BlendRatio.
 */
using UnityEngine;

public class BlendData
{
    private EBlendType mBlendType;
    private float mBlendDuration;
    private float mCurBlendTime;
    public BlendData(EBlendType aBlendType, float aBlendDuration = 0f)
    {
        mBlendType = aBlendType;
        mBlendDuration = aBlendDuration;
        mCurBlendTime = 0f;
    }
    public EBlendType BlendType
    {
        get { return mBlendType; }
    }
    public float BlendDuration
    {
        get { return mBlendDuration; }
    }
    public float CurrentBlendTime { get { return mCurBlendTime; } }

    /// <summary>
    /// A CUT jumps straight to 1 once any time has passed. Other types rise linearly, so a duration
    /// of 2 with 0.5 elapsed gives 0.25.
    /// </summary>
    public float BlendRatio
    {
        get
        {
            float blendRatio = 0f;
            if (mBlendType == EBlendType.CUT)
            {
                if (mCurBlendTime > 0f)
                    blendRatio = 1f;
                else
                    blendRatio = 0f;
            }
            else
            {
                // Checked before dividing, so a zero duration gives 1 instead of dividing by zero.
                if (mCurBlendTime >= mBlendDuration)
                    blendRatio = 1f;
                else
                    blendRatio = Mathf.Clamp01(mCurBlendTime / mBlendDuration);
            }
            return blendRatio;
        }
    }

    /// <summary>
    /// Call once per frame. Elapsed time keeps growing, but BlendRatio caps at 1.
    /// </summary>
    public void UpdateBlend()
    {
        mCurBlendTime += UnityEngine.Time.deltaTime;
    }
}
