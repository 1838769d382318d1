/*
 * Declares edges for web view transitions, two orientations, and a serializable set of four
 * integer insets that compare by value, field by field, with a hash taken from their sum.
 */
using UnityEngine;
using System;

public enum UniWebViewTransitionEdge {
    None,
    Top,
    Left,
    Bottom,
    Right
}

public enum UniWebViewOrientation {
    Portrait,
    LandScape
}

[Serializable]
public class UniWebViewEdgeInsets {
    public int top;
    public int left;
    public int bottom;
    public int right;
	
    public UniWebViewEdgeInsets (int aTop, int aLeft, int aBottom, int aRight) {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    /// <summary>
    /// Calls Equals on the left operand, so that operand must not be null; a null right operand
    /// gives false.
    /// </summary>
    public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
        return inset1.Equals(inset2);
    }

    public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
        return !inset1.Equals(inset2);
    }

    /// <summary>
    /// Equal insets always have equal sums, but different ones can collide: (1,2,0,0) and (0,0,3,0)
    /// both hash 3.
    /// </summary>
    public override int GetHashCode ()
    {
        return (top + left + bottom + right).GetHashCode();
    }

    public override bool Equals (object obj)
    {
        if (obj == null || GetType() != obj.GetType())
            return false;
        
        UniWebViewEdgeInsets t = (UniWebViewEdgeInsets)obj;
        return (top == t.top && left == t.left && bottom == t.bottom && right == t.right);
    }
}
