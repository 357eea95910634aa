/*
 * Debug drawing helpers built on Debug.DrawLine and Debug.DrawRay: DrawPos marks a point with
 * three axis-aligned segments, DrawOrientedPos draws a rotation's axes in red, green and blue, and
 * the arrow methods draw a shaft and then four barbs at its tip through DrawArrowEnd. A duration
 * of 0 shows lines for one frame, and depth testing lets scene geometry hide them.
 */
using UnityEngine;

public class DrawUtil
{
    /// <summary>
    /// Each segment spans twice the radius: at the origin with radius 0.5, the X segment runs from
    /// (0.5,0,0) to (-0.5,0,0).
    /// </summary>
    public static void DrawPos(Vector3 aPos, Color aColor, float aDuration = 0f, float aRadius = 0.5f)
    {
        Vector3 from = aPos;
        Vector3 to = aPos;

        // X
        from.x = from.x + aRadius;
        to.x = to.x - aRadius;

        DrawUtil.DrawLine(from, to, aColor, aDuration, true);

        // Y
        from = aPos;
        to = aPos;
        from.y = from.y + aRadius;
        to.y = to.y - aRadius;

        DrawUtil.DrawLine(from, to, aColor, aDuration, true);

        // Z
        from = aPos;
        to = aPos;
        from.z = from.z + aRadius;
        to.z = to.z - aRadius;

        DrawUtil.DrawLine(from, to, aColor, aDuration, true);
    }

    public static void DrawOrientedPos(Vector3 aPos, Quaternion aOri, float aDuration = 0f, float aRadius = 0.5f)
    {
        // Rotating each unit axis by aOri and scaling by aRadius gives the local axes, each drawn
        // from aPos.
        Vector3 axisXPos = aOri * Vector3.right * aRadius;
        Vector3 axisYPos = aOri * Vector3.up * aRadius;
        Vector3 axisZPos = aOri * Vector3.forward * aRadius;

        Vector3 from = aPos;
        Vector3 to = aPos + axisXPos;

        DrawUtil.DrawLine(from, to, Color.red, aDuration, true);

        // Y
        from = aPos;
        to = aPos + axisYPos;

        DrawUtil.DrawLine(from, to, Color.green, aDuration, true);

        // Z
        from = aPos;
        to = aPos + axisZPos;

        DrawUtil.DrawLine(from, to, Color.blue, aDuration, true);
    }

    public static void DrawLine(Vector3 aStartPos, Vector3 aEndPos, Color aColor, float aDuration = 0f, bool aDepthTest = true)
    {
        Debug.DrawLine(aStartPos, aEndPos, aColor, aDuration, aDepthTest);
    }
    public static void DrawRay(Vector3 aStartPos, Vector3 aDirection, Color aColor, float aDuration = 0f, bool aDepthTest = true)
    {
        Debug.DrawRay(aStartPos, aDirection, aColor, aDuration, aDepthTest);
    }

    /// <summary>
    /// aDirection is an offset, not a unit vector: the tip sits at aPos + aDirection.
    /// </summary>
    public static void DrawArrowDirection(Vector3 aPos, Vector3 aDirection, Color aColor, float aDuration = 0f, bool aDepthTest = true, float arrowHeadLength = 0.5f, float arrowHeadAngle = 20f)
    {
        DrawRay(aPos, aDirection, aColor, aDuration, aDepthTest);
        DrawArrowEnd(aPos, aDirection, aColor, aDuration, aDepthTest, arrowHeadLength, arrowHeadAngle);
    }

    public static void DrawArrowEndPos(Vector3 aStartPos, Vector3 aEndPos, Color aColor, float aDuration = 0f, bool aDepthTest = true, float arrowHeadLength = 0.5f, float arrowHeadAngle = 20f)
    {
        DrawLine(aStartPos, aEndPos, aColor, aDuration, aDepthTest);

        // Using the full offset puts the arrow tip exactly at aEndPos.
        Vector3 direction = aEndPos - aStartPos;
        DrawArrowEnd(aStartPos, direction, aColor, aDuration, aDepthTest, arrowHeadLength, arrowHeadAngle);
    }

    static private void DrawArrowEnd(Vector3 aPos, Vector3 aDirection, Color aColor, float aDuration, bool aDepthTest, float arrowHeadLength = 0.5f, float arrowHeadAngle = 20f)
    {
        // LookRotation aims local forward along aDirection; each barb is the back vector tilted by
        // the head angle about local x or y, so the four point back from the tip in a cross.
        Vector3 right = Quaternion.LookRotation(aDirection) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back;
        Vector3 left = Quaternion.LookRotation(aDirection) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back;
        Vector3 up = Quaternion.LookRotation(aDirection) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back;
        Vector3 down = Quaternion.LookRotation(aDirection) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back;
        // With the defaults, each barb is 0.5 long and ends about 0.47 back along the shaft and
        // 0.17 off it.
        DrawRay(aPos + aDirection, right * arrowHeadLength, aColor, aDuration, aDepthTest);
        DrawRay(aPos + aDirection, left * arrowHeadLength, aColor, aDuration, aDepthTest);
        DrawRay(aPos + aDirection, up * arrowHeadLength, aColor, aDuration, aDepthTest);
        DrawRay(aPos + aDirection, down * arrowHeadLength, aColor, aDuration, aDepthTest);
    }
}
