using UnityEngine;

namespace App.Scripts.Custom
{
    public static class Constant
    {
        /// <summary>
        /// Layer indices and their masks (1 &lt;&lt; layer), for Physics2D queries and contact filters.
        /// </summary>
        public static class Layer
        {
            public const int Ball = 8;
            public const int Board = 9;
            public const int Border = 10;
            public const int Brick = 11;
            public const int Obstacle = 12;
            public const int Slot = 13;

            public const int BallShift = 1 << Ball;
            public const int BoardShift = 1 << Board;
            public const int BorderShift = 1 << Border;
            public const int BrickShift = 1 << Brick;
            public const int ObstacleShift = 1 << Obstacle;
            public const int SlotShift = 1 << Slot;
        }

        public static class Screen
        {
            /// <summary>The reference resolution the layout is made for.</summary>
            public static readonly Vector2 StandardScreen = new Vector2(1080, 1920);

            /// <summary>The device screen; headless, it is the standard one.</summary>
            public static Vector2 CurrentScreen => StandardScreen;
        }
    }
}
