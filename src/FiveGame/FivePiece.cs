/*
 * A pooled board piece. Init sets its colour (0 black, 1 white, by enum order), which also picks
 * the sprite from pieceSprites, and sets its position, move number and 0.9 scale. pieceChecked
 * marks it during a win search.
 */
using UnityEngine;

namespace FiveGame
{
    public class FivePiece : GameObjectCacher
    {
        public enum PieceType
        {
            Black,
            White
        }
        public Sprite[] pieceSprites;
        public PieceType type;
        public int pieceIndex = 0;
        public bool pieceChecked = false;
        void SetPieceType(int _type)
        {
            type = (PieceType)_type;
            image.sprite = pieceSprites[_type];
        }
        public void Init(int pieceType, Vector3 pos, int index)
        {
            SetPieceType(pieceType);
            transform.localPosition = pos;
            pieceIndex = index;
            transform.localScale = 0.9f*Vector3.one;
        }
    }
}
