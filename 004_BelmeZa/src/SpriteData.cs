/*
 * Describes one sprite inside a packed atlas texture: its name and GUID, the pixel rectangle it
 * occupies, its pivot, its nine-slice border and the transparent padding to rebuild around it.
 * Derived properties combine these fields into the Rect, the border Vector4 and the padded size
 * that AbstractButtonIgloo.Refresh feeds to Sprite.Create. The copy and compare helpers move or
 * check these fields between instances.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    [Serializable] // Allow the engine to serialize the fields of this class and makes them appear in the inspector.
    public class SpriteData
    {
        public string m_Name = string.Empty;
        public string m_GUIDSprite = string.Empty;
        public int m_UVPosX;
        public int m_UVPosY;
        public int m_UVWidth;
        public int m_UVHeight;
        public int m_PivotX;
        public int m_PivotY;

        public int m_BorderBottom;
        public int m_BorderLeft;
        public int m_BorderRight;
        public int m_BorderTop;
        public int m_PaddingBottom;
        public int m_PaddingLeft;
        public int m_PaddingRight;
        public int m_PaddingTop;

        public Vector3 m_Rotation = Vector3.zero;
        
        public bool HasBorder
        {
            // The OR of the four values is zero only when all of them are zero, so this is true if
            // any side has a border, negative values included.
            get { return (m_BorderLeft | m_BorderRight | m_BorderTop | m_BorderBottom) != 0; }
        }

        public bool HasPadding
        {
            // Same test for padding; AbstractButtonIgloo.Refresh builds a separate padded texture
            // only when this is true.
            get { return (m_PaddingLeft | m_PaddingRight | m_PaddingTop | m_PaddingBottom) != 0; }
        }

        public int TotalWidth
        {
            // Example: padding of left 2 and right 3 around a 10 pixel wide region gives 15.
            get { return m_PaddingLeft + m_UVWidth + m_PaddingRight; }
        }

        public int TotalHeight
        {
            get { return m_PaddingTop + m_UVHeight + m_PaddingBottom; }
        }

        public Rect UVRect
        {
            get { return new Rect(m_UVPosX, m_UVPosY, m_UVWidth, m_UVHeight); }
            // The int casts truncate toward zero, so a rect at x 3.7 is stored at 3, and reading
            // it back does not return the value that was set.
            set { SetRect((int)value.x, (int)value.y, (int)value.width, (int)value.height); }
        }

        public Vector4 Border
        {
            // Ordered left, bottom, right, top, the order Sprite.Create expects for a border;
            // SetBorder and SetPadding take their arguments in that same order.
            get { return new Vector4(m_BorderLeft, m_BorderBottom, m_BorderRight, m_BorderTop); }
        }

        public void SetRect(int aPosX, int aPosY, int aWidth, int aHeight)
        {
            m_UVPosX = aPosX;
            m_UVPosY = aPosY;
            m_UVWidth = aWidth;
            m_UVHeight = aHeight;
        }

        public void SetPadding(int aLeft, int aBottom, int aRight, int aTop)
        {
            m_PaddingLeft = aLeft;
            m_PaddingBottom = aBottom;
            m_PaddingRight = aRight;
            m_PaddingTop = aTop;
        }

        public void SetBorder(int aLeft, int aBottom, int aRight, int aTop)
        {
            m_BorderLeft = aLeft;
            m_BorderBottom = aBottom;
            m_BorderRight = aRight;
            m_BorderTop = aTop;
        }

        /// <summary>
        /// Copies every field except m_Rotation, so IsEqual against the source can still be false
        /// afterwards when the rotations differ.
        /// </summary>
        public void CopyFrom(SpriteData aSpriteData)
        {
            m_Name       = aSpriteData.m_Name;
            m_GUIDSprite = aSpriteData.m_GUIDSprite;

            m_PivotX = aSpriteData.m_PivotX;
            m_PivotY = aSpriteData.m_PivotY;

            m_UVPosX   = aSpriteData.m_UVPosX;
            m_UVPosY   = aSpriteData.m_UVPosY;
            m_UVWidth  = aSpriteData.m_UVWidth;
            m_UVHeight = aSpriteData.m_UVHeight;

            m_BorderLeft   = aSpriteData.m_BorderLeft;
            m_BorderRight  = aSpriteData.m_BorderRight;
            m_BorderTop    = aSpriteData.m_BorderTop;
            m_BorderBottom = aSpriteData.m_BorderBottom;

            m_PaddingLeft   = aSpriteData.m_PaddingLeft;
            m_PaddingRight  = aSpriteData.m_PaddingRight;
            m_PaddingTop    = aSpriteData.m_PaddingTop;
            m_PaddingBottom = aSpriteData.m_PaddingBottom;
        }

        public void CopyBorderFrom(SpriteData aSpriteData)
        {
            m_BorderLeft   = aSpriteData.m_BorderLeft;
            m_BorderRight  = aSpriteData.m_BorderRight;
            m_BorderTop    = aSpriteData.m_BorderTop;
            m_BorderBottom = aSpriteData.m_BorderBottom;
        }

        public void CopyBorderFrom(SpriteData aSpriteData, float aRatio)
        {
            // Scales each side and rounds to the nearest int; Mathf.RoundToInt rounds halves to
            // even, so a 5 pixel border at ratio 0.5 becomes 2, and a 7 pixel border at 0.5
            // becomes 4.
            m_BorderLeft   = Mathf.RoundToInt(aSpriteData.m_BorderLeft * aRatio);
            m_BorderRight  = Mathf.RoundToInt(aSpriteData.m_BorderRight * aRatio);
            m_BorderTop    = Mathf.RoundToInt(aSpriteData.m_BorderTop * aRatio);
            m_BorderBottom = Mathf.RoundToInt(aSpriteData.m_BorderBottom * aRatio);
        }

        public bool IsEqual(SpriteData aSpriteData)
        {
            // Compares every field, m_Rotation included; Unity's Vector3 equality allows a tiny
            // tolerance, so nearly equal rotations count as equal.
            return m_Name == aSpriteData.m_Name
                && m_GUIDSprite == aSpriteData.m_GUIDSprite
                && m_UVPosX == aSpriteData.m_UVPosX
                && m_UVPosY == aSpriteData.m_UVPosY
                && m_UVWidth == aSpriteData.m_UVWidth
                && m_UVHeight == aSpriteData.m_UVHeight
                && m_PivotX == aSpriteData.m_PivotX
                && m_PivotY == aSpriteData.m_PivotY
                && m_BorderBottom == aSpriteData.m_BorderBottom
                && m_BorderLeft == aSpriteData.m_BorderLeft
                && m_BorderRight == aSpriteData.m_BorderRight
                && m_BorderTop == aSpriteData.m_BorderTop
                && m_PaddingBottom == aSpriteData.m_PaddingBottom
                && m_PaddingLeft == aSpriteData.m_PaddingLeft
                && m_PaddingRight == aSpriteData.m_PaddingRight
                && m_PaddingTop == aSpriteData.m_PaddingTop
                && m_Rotation == aSpriteData.m_Rotation;
        }
    }
}
