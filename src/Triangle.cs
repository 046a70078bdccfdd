/*
 * Sets up a triangular stacker whose mass is half its area times the multiplier. Elongated shapes
 * use the first face sprite.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Triangle : Stacker
{

    public override void Init(string stackerName , Vector2 size, float euler, bool isFixed)
    {
        base.Init(stackerName,size, euler, isFixed);

        rigidbody2D.mass = size.x * size.y / 2 * cMassMultiplier;
        // The offset uses the axes after base Init has rotated the block.
        overlapOffset = 0.6f * transform.right - 0.6f * transform.up;

        if (size.x / size.y > cRemoveFaceOnAspectRatio || size.y / size.x > cRemoveFaceOnAspectRatio)
        {
            stackerRenderer.sprite = faces[0];
        }
    }
}
