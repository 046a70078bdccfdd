/*
 * Sets up a rectangular stacker whose mass is its area times the multiplier. Shapes more than
 * twice as long as wide use the first face sprite.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Square : Stacker
{
    public override void Init(string stackerName , Vector2 size, float euler, bool isFixed)
    {
        base.Init(stackerName, size, euler, isFixed);
        rigidbody2D.mass = size.x * size.y * cMassMultiplier;

        if (size.x / size.y > cRemoveFaceOnAspectRatio|| size.y / size.x > cRemoveFaceOnAspectRatio)
        {
            stackerRenderer.sprite = faces[0];
        }
    }
}
