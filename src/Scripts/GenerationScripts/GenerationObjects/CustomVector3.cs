/*
 * Serializable three-float container that stores Unity vectors and colours in data. It converts to
 * and from Vector3 and Color and supports component-wise addition and subtraction. Colour
 * conversion keeps only red, green and blue, so alpha comes back as 1. The parameterless
 * constructor yields (1,1,1), not zero.
 */
using System;
using UnityEngine;

[Serializable]
public class CustomVector3
{
    public static CustomVector3 One = new CustomVector3(1, 1, 1), Zero = new CustomVector3(0, 0, 0);
    public float x;
    public float y;
    public float z;
    public CustomVector3()
    {
        this.x = 1;
        this.y = 1;
        this.z = 1;
    }
    public CustomVector3(Vector3 v)
    {
        this.x = v.x;
        this.y = v.y;
        this.z = v.z;
    }
    public CustomVector3(Color c)
    {
        this.x = c.r;
        this.y = c.g;
        this.z = c.b;
    }
    public CustomVector3(float a, float b, float c)
    {
        this.x = a;
        this.y = b;
        this.z = c;
    }
    public Vector3 ToVector3()
    {
        return new Vector3(this.x, this.y, this.z);
    }
    public Color ToColor()
    {
        return new Color(this.x, this.y, this.z);
    }
    public static CustomVector3 operator +(CustomVector3 a, CustomVector3 b)
    {
        return new CustomVector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }
    public static CustomVector3 operator -(CustomVector3 a, CustomVector3 b)
    {
        return new CustomVector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }
}
