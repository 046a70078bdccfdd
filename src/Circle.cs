/*
 * Sets up a circular stacker after base scaling: mass follows its size, and small radii switch to
 * the first face sprite.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Circle : Stacker
{
    public override void Init(string stackerName, Vector2 size, float euler, bool isFixed)
    {
        base.Init(stackerName, size, euler, isFixed);
        // For size (40, 40): 3 * 40 * 40 / 4 * 5 = 6000.
        rigidbody2D.mass = 3 * size.x * size.y / 4 * cMassMultiplier;
        if (size.x < cRemoveFaceOnCircleRadius)
        {
            stackerRenderer.sprite = faces[0];
        }
    }

}
