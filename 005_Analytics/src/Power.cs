/*
 * Attribute that carries one float, exposed as value. Only the constructor sets it.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.All)]
public class Power : System.Attribute
{
    public Power(float aPower)
    {
        value = aPower;
    }

    public float value { get; private set; }
}
