/*
 * Base block for the stacking game. Subclasses call Init first to scale and rotate the block, then
 * set its mass. Each frame during play, the block refreshes its overlap point and ends the game if
 * it is not held and has left the living boundary.
 */
using System;
using UnityEngine;


public class Stacker : GameObjectCacher
{
    public const float cOverlapRadius = 0.2f;
    public const float cMassMultiplier = 5;//质量倍增倍数
    public const float cSizeMultiplier = 0.01f;//尺寸倍增倍数
    public const float cRemoveFaceOnAspectRatio = 2;    //当长宽比大于此值时删除眼睛和嘴巴

    public const float cRemoveFaceOnCircleRadius = 30;    //当半径小于此值时删除眼睛和嘴巴
    private StackerGameCtrl gameCtrl;


    public SpriteRenderer stackerRenderer;
    public bool isFixedStack = false;
    public Vector2 overlapCenter;       // 重叠的中心点
    public Vector2 overlapOffset = Vector2.zero;            // 重叠的中心点偏移量

    public Sprite[] faces;

    void Awake()
    {

        gameCtrl = Singleton<StackerGameCtrl>.Instance;
    }

    public virtual void Init(string stackerName ,Vector2 size, float euler, bool isFixed)
    {
        // Size 40 x 40 becomes a scale of 0.4 x 0.4.
        transform.localScale = size * cSizeMultiplier;
        // Negating forward makes a positive euler value turn the block clockwise.
        transform.eulerAngles = -Vector3.forward * euler;
        isFixedStack = isFixed;
    }


    void Update()
    {
        // Fixed blocks never refresh their overlap point or check the boundary.
        if (isFixedStack || gameCtrl.gameState.CurState != PublicDefinitions.GameStateClass.GameState.Gameing)//不用考虑暂停
        {
            return;
        }
        overlapCenter = (Vector2) transform.position + overlapOffset;
        // The block being held is exempt, so dragging it outside does not fail the game.
        if (gameCtrl.holdingStacker != this)
        {
            if (!gameCtrl.cAlivingBoundary.Contains(transform.position))
            {
                gameCtrl.GameFailed();
            }
        }
    }




}
