/*
 * Helpers for finding scene objects, mapping colours to and from their index in colorArray, and
 * small vector and angle maths.
 */
using System;
using System.Linq;
using UnityEngine;

class InvalidSceneDesignException : Exception
{
    public InvalidSceneDesignException() { }
    public InvalidSceneDesignException(string name) : base(name) { }
}

public static class Utilities
{
    public static Color[] colorArray = { Color.white, Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow, Color.black };

    public static T FindByName<T>(string name)
    {
        try
        {
            // A missing object makes this line throw, and the error is rethrown as
            // InvalidSceneDesignException naming the lookup.
            return GameObject.Find(name).GetComponent<T>();
        }
        catch
        {
            throw (new InvalidSceneDesignException("Can't find object for " + name + "!"));
        }
    }

    public static Color Powercolor2Color(PowerColor pc)
    {
        return Int2Color((int)pc);
    }

    public static Color Float2Color(float x)
    {
        return Int2Color(SafeFloat2Int(x));
    }
    public static Color Int2Color(int x)
    {
        return colorArray[x];
    }

    public static float Color2Float(Color c)
    {
        // Returns -1 when the colour is not in the array, and an index past the eight entries
        // makes Int2Color throw.
        return System.Array.IndexOf(colorArray, c);
    }

    public static int SafeFloat2Int(float x)
    {
        // Picks the nearest integer from 0 to 999. On a tie the first minimum wins, so 2.5 gives
        // 2, and anything above 999 gives 999.
        var intArr = Enumerable.Range(0, 1000).ToArray();
        float[] differenceArr = intArr.Select(item => Math.Abs(item - x)).ToArray();
        return intArr[Array.IndexOf(differenceArr, differenceArr.Min())];
    }

    public static Vector3 GetLateralVector(Vector3 v)
    {
        return new Vector3(v.x, 0, v.z);
    }

    public static float NormalizeAngle(float angle)
    {
        // The C# remainder keeps the sign, so -30 stays -30 here and is shifted to 330, while 725
        // becomes 5.
        float newAngle = angle % 360;
        if (newAngle < 0)
        {
            newAngle += 360;
        }
        return newAngle;
    }
}
