/*
 * Extension methods on an int layer index, each comparing it with one layer number from
 * Constant.Layer, so a call reads as gameObject.layer.IsBall().
 */
namespace App.Scripts.Custom.Utility
{
    /// <summary>
    /// Which game layer a layer index (GameObject.layer) is.
    /// </summary>
    public static class LayerUtil
    {
        /// <summary>
        /// Takes the layer index itself, not a mask bit such as 1 &lt;&lt; layer.
        /// </summary>
        public static bool IsBall(this int layer)
        {
            return layer == Constant.Layer.Ball;
        }

        public static bool IsBoard(this int layer)
        {
            return layer == Constant.Layer.Board;
        }

        public static bool IsBorder(this int layer)
        {
            return layer == Constant.Layer.Border;
        }

        public static bool IsBrick(this int layer)
        {
            return layer == Constant.Layer.Brick;
        }

        public static bool IsObstacle(this int layer)
        {
            return layer == Constant.Layer.Obstacle;
        }
    }
}
