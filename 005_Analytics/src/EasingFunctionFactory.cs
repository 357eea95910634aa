using UnityEngine;
using System;

/// <summary>
/// Builds easing curves as Func&lt;float, float&gt; that map a 0..1 progress to a 0..1 eased value.
/// </summary>
public class EasingFunctionFactory 
{
	/// <summary>
	/// Create basic linear easing function
	/// </summary>
	public static Func< float, float > CreateLinearFunction()
	{
		return (x => x);
	}

	/// <summary>
	/// Create basic Quadratic easing function (Power with power = 2)
	/// </summary>
	public static Func< float, float > CreateQuadraticFunction(EEasingMode aMode = EEasingMode.EASE_IN_OUT)
	{
		return CreatePowerFunction(2.0f, aMode);
	}

	/// <summary>
	/// Create basic cubic easing function (Power with power = 3)
	/// </summary>
	public static Func< float, float > CreateCubicFunction(EEasingMode aMode = EEasingMode.EASE_IN_OUT)
	{
		return CreatePowerFunction(3.0f, aMode);
	}

	/// <summary>
	/// Create basic quartic easing function (Power with power = 4)
	/// </summary>
	public static Func< float, float > CreateQuarticFunction(EEasingMode aMode = EEasingMode.EASE_IN_OUT)
	{
		return CreatePowerFunction(4.0f, aMode);
	}
	
	/// <summary>
	/// Create basic quintic easing function (Power with power = 5)
	/// </summary>
	public static Func< float, float > CreateQuinticFunction(EEasingMode aMode = EEasingMode.EASE_IN_OUT)
	{
		return CreatePowerFunction(5.0f, aMode);
	}
	
	/// <summary>
	/// Create power easing function with provided power
	/// </summary>
	/// <param name="aMode">EEasingMode.EASE_IN; EEasingMode.EASE_OUT; EEasingMode.EASE_IN_OUT</param>
	public static Func< float, float > CreatePowerFunction(float aPower, EEasingMode aMode = EEasingMode.EASE_IN_OUT) 
	{
	    switch (aMode) 
	    {
	    	case EEasingMode.EASE_IN :
	    		return (aRatio => PowerEaseIn(aRatio, aPower));
	    	case EEasingMode.EASE_OUT :
	    		return (aRatio => PowerEaseOut(aRatio, aPower));
	    	case EEasingMode.EASE_IN_OUT :
	    		return (aRatio => PowerEaseInOut(aRatio, aPower));
	    }
	    // Unknown modes fall back to no easing.
	    return (aRatio => aRatio); 
	}

	private static float PowerEaseIn(float aRatio, float aPower) 
	{
	    aRatio = Mathf.Clamp01(aRatio);
	    return (float)System.Math.Pow(aRatio, aPower);
	}

	private static float PowerEaseOut(float aRatio, float aPower) 
	{
	    aRatio = Mathf.Clamp01(aRatio);
	    // Mirror of ease-in: flips both the input and the output.
	    return 1f - PowerEaseIn(1.0f - aRatio, aPower);
	}

	private static float PowerEaseInOut(float aRatio, float aPower) 
	{
	    aRatio = Mathf.Clamp01(aRatio);
	    if (aRatio <= 0.5f) 
	    {
	        // The first half runs ease-in at double speed and is scaled into 0..0.5. For example,
	        // r = 0.25 with power 2 gives 0.5² × 0.5 = 0.125.
	        return PowerEaseIn(aRatio * 2.0f, aPower) * 0.5f;
	    } 
	    else 
	    {
	        // The second half runs ease-out on the remaining range, shifted into 0.5..1, so the
	        // curve passes through exactly 0.5 at the middle.
	        return 0.5f * PowerEaseOut((aRatio - 0.5f) * 2.0f, aPower) + 0.5f;
	    }
	}
	
	/// <summary>
	/// Create basic Sinusoidal easing function 
	/// </summary>
	/// <param name="aMode">EEasingMode.EASE_IN; EEasingMode.EASE_OUT; EEasingMode.EASE_IN_OUT</param>
    public static Func< float, float > CreateSinFunction(EEasingMode aMode = EEasingMode.EASE_IN_OUT) 
    {
        switch (aMode) 
        {
            case EEasingMode.EASE_IN :
                return (x => 
                {
                    x = Mathf.Clamp01(x);
	            	// Equals 1 - cos(xπ/2): it starts flat and ends steep.
	            	return 1f - (float)System.Math.Sin((x + 1f) * System.Math.PI * 0.5f);
                });
            case EEasingMode.EASE_OUT :
                return (x => 
                {
                    x = Mathf.Clamp01(x);
                    return (float)System.Math.Sin(x * System.Math.PI * 0.5f);
                });
            case EEasingMode.EASE_IN_OUT :
                return (x => 
                {
                    x = Mathf.Clamp01(x);
	            	// Half of a cosine wave: 0 at x = 0, 0.5 at x = 0.5, 1 at x = 1.
	            	return -0.5f * (float)(System.Math.Cos(x * System.Math.PI) - 1.0f);
                });
        }
        return (x => x);       
    }

	
	/// <summary>
	/// Create basic exponential easing function
	/// </summary>
	/// <param name="aExponent">float value giving magnitude of the exponent (the bigger it gets the stiffer gets the curve)</param>
	/// <param name="aMode">EEasingMode.EASE_IN; EEasingMode.EASE_OUT; EEasingMode.EASE_IN_OUT</param>
	public static Func< float, float > CreateExponentialFunction(float aExponent, EEasingMode aMode = EEasingMode.EASE_IN_OUT)
    {
        switch (aMode) 
        {
            case EEasingMode.EASE_IN :
                return (x => EaseInExponential(x, aExponent));
            case EEasingMode.EASE_OUT :
                return (x => EaseOutExponential(x, aExponent));
            case EEasingMode.EASE_IN_OUT :
                return (x => EaseInOutExponential(x, aExponent));
        }
        return (x => x);       
    }
        
    private static float EaseInExponential(float aRatio, float aExponent) 
    {
        aRatio = Mathf.Clamp01(aRatio);
        // An exponent of 0 is the curve's limit, a straight line.
        if (aExponent == 0.0f)
            return aRatio;
        // Divided by e^k - 1 so that x = 1 maps to exactly 1 and x = 0 to exactly 0.
        return ( (float)System.Math.Exp(aExponent * aRatio) - 1.0f ) / ( (float)System.Math.Exp(aExponent) - 1.0f );
    }

	private static float EaseOutExponential(float aRatio, float aExponent) 
    {
        aRatio = Mathf.Clamp01(aRatio);
        return 1.0f - EaseInExponential(1.0f - aRatio, aExponent);
    }

	private static float EaseInOutExponential(float aRatio, float aExponent) 
    {
        aRatio = Mathf.Clamp01(aRatio);
        if (aRatio <= 0.5f) 
        {
            return EaseInExponential(aRatio * 2.0f, aExponent) * 0.5f;
        } 
        else 
        {
            return 0.5f * EaseOutExponential((aRatio - 0.5f) * 2.0f, aExponent) + 0.5f;
        }
    }
    
	/// <summary>
	/// Create custom curve based easing function
	/// </summary>
    public static Func< float, float > CreateCustomEaseFunction(AnimationCurve aCurve)
    {
    	// The curve is not clamped. Its output is whatever the AnimationCurve returns, including
    	// values outside 0..1.
    	return (aRatio => aCurve.Evaluate(aRatio));
    }
    
    /// <summary>
    /// Getter for EasingFunction from generic parameters
    /// </summary>
    /// <param name="aEasingFunction">Type of the easing function : linear, quad, sin, power, exponential...</param>
    /// <param name="aEasingMode">EEasingMode.EASE_IN; EEasingMode.EASE_OUT; EEasingMode.EASE_IN_OUT</param>
    /// <param name="aExp">float value to set power for power function or exponent depending on</param>
    /// <param name="aCurve">Curve for custom function shape</param>
    public static Func< float, float > GetEasingFunction(EEasingFunctionType aEasingFunction, EEasingMode aEasingMode, float aExp = 0.0f, AnimationCurve aCurve = null)
    {
    	switch(aEasingFunction)
    	{
    	case EEasingFunctionType.LINEAR:
    		return CreateLinearFunction();
    	case EEasingFunctionType.QUADRATIC:
    		return CreateQuadraticFunction(aEasingMode);
    	case EEasingFunctionType.CUBIC:
    		return CreateCubicFunction(aEasingMode);
    	case EEasingFunctionType.QUARTIC:
    		return CreateQuarticFunction(aEasingMode);
    	case EEasingFunctionType.QUINTIC:
    		return CreateQuinticFunction(aEasingMode);
    	case EEasingFunctionType.POWER:
    		return CreatePowerFunction(aExp, aEasingMode);
    	case EEasingFunctionType.SIN:
    		return CreateSinFunction(aEasingMode);
    	case EEasingFunctionType.EXPONENTIAL:
    		return CreateExponentialFunction(aExp, aEasingMode);
    	case EEasingFunctionType.CUSTOM:
    		return CreateCustomEaseFunction(aCurve);
    	}
    		
    	return CreateLinearFunction();
    }
}
