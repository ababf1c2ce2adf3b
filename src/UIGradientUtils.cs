/*
 * 2D helpers for UITextGradient: a direction from an angle, a 2x3 affine matrix, the matrix that
 * maps a rect into gradient coordinates turned about its centre, and the corners of a UI quad.
 */
using UnityEngine;

public static class UIGradientUtils
{
    public struct Matrix2x3
    {
        public float m00, m01, m02, m10, m11, m12;

        public Matrix2x3(float m00, float m01, float m02, float m10, float m11, float m12)
        {
            this.m00 = m00;
            this.m01 = m01;
            this.m02 = m02;
            this.m10 = m10;
            this.m11 = m11;
            this.m12 = m12;
        }

        public static Vector2 operator *(Matrix2x3 m, Vector2 v)
        {
            return new Vector2(m.m00 * v.x + m.m01 * v.y + m.m02, m.m10 * v.x + m.m11 * v.y + m.m12);
        }
    }

    /// <summary>
    /// The corners of a quad in the unit rect, in the order UI vertices come: top-left, top-right,
    /// bottom-right, bottom-left.
    /// </summary>
    public static readonly Vector2[] VerticePositions = { new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 0) };

    public static Vector2 RotationDir(float angle)
    {
        float angleRad = angle * Mathf.Deg2Rad;
        return new Vector2(Mathf.Cos(angleRad), Mathf.Sin(angleRad));
    }

    /// <summary>
    /// Maps a point of rect to gradient coordinates: scaled to a unit square about the rect's
    /// centre, turned by dir, then moved so both coordinates run from 0 to 1. With dir (1, 0),
    /// y is 0 at the bottom edge and 1 at the top edge; with dir (-1, 0) it is the other way round.
    /// </summary>
    public static Matrix2x3 LocalPositionMatrix(Rect rect, Vector2 dir)
    {
        float scaleX = 1 / rect.width;
        float scaleY = 1 / rect.height;
        float m00 = dir.x * scaleX;
        float m01 = dir.y * scaleY;
        float m10 = -dir.y * scaleX;
        float m11 = dir.x * scaleY;
        Vector2 center = rect.center;
        return new Matrix2x3(m00, m01, 0.5f - m00 * center.x - m01 * center.y,
                             m10, m11, 0.5f - m10 * center.x - m11 * center.y);
    }
}
