using System;

namespace PublicDefinitions
{
    /// <summary>
    /// One game's phase: before play, in play, over, or paused. The games name each phase in
    /// their own words, so every name is kept as an alias of its phase.
    /// </summary>
    [Serializable]
    public class GameStateClass
    {
        public enum GameState
        {
            None = 0, STATELESS = 0, Ready = 0, LoadLevel = 0,
            Start = 1, Gameing = 1, InGame = 1, GAME = 1, PLAYING = 1, Playing = 1, InPlay = 1, Operating = 1,
            End = 2, GameOver = 2, GameState_GameOver = 2, PlayCompleted = 2, Win = 2,
            GameState_Pause = 3
        }

        public GameState CurState = GameState.None;

        public GameStateClass()
        {
        }

        /// <summary>Before play goes into play, play (or pause) ends the game, and over stays over.</summary>
        public void EnterToNextState()
        {
            CurState = CurState == GameState.None ? GameState.Start : GameState.End;
        }

        public bool CheckIsInGame()
        {
            return CurState == GameState.Start;
        }
    }

    /// <summary>
    /// An axis-aligned play area in world units; a point on its edge counts as inside.
    /// </summary>
    [Serializable]
    public struct Boundary
    {
        public float xMin, xMax, yMin, yMax;

        public Boundary(float xMin, float xMax, float yMin, float yMax)
        {
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
        }

        public bool Contains(UnityEngine.Vector2 point)
        {
            return point.x >= xMin && point.x <= xMax && point.y >= yMin && point.y <= yMax;
        }

        /// <summary>
        /// True when the whole circle of radius round point lies inside.
        /// </summary>
        public bool Contains(UnityEngine.Vector2 point, float radius)
        {
            return point.x - radius >= xMin && point.x + radius <= xMax && point.y - radius >= yMin && point.y + radius <= yMax;
        }

        /// <summary>
        /// A random point inside, keeping margin away from each side.
        /// </summary>
        public UnityEngine.Vector2 RandomArea(UnityEngine.Vector2 margin)
        {
            return new UnityEngine.Vector2(UnityEngine.Random.Range(xMin + margin.x, xMax - margin.x), UnityEngine.Random.Range(yMin + margin.y, yMax - margin.y));
        }
    }

    /// <summary>
    /// The record of one game's maps, made by the game's menu under the game's name; only its
    /// construction is used.
    /// </summary>
    public class MapRecord
    {
        private readonly string mapName;

        public MapRecord(string mapName)
        {
            this.mapName = mapName;
        }
    }
}
