namespace App.Scripts.Custom.Manager.Brick
{
    /// <summary>
    /// 形状
    /// </summary>
    public enum BrickShape : byte
    {
        /// <summary>
        /// Starts at 1, so a zero byte matches no shape; the byte backing caps values at 255.
        /// </summary>
        Rect = 1,
        Square,
        Circle,
        Triangle1,
        Triangle2,
        Triangle3,
        Triangle4,
        Diamond,
        Hexagon,
        Fan1, // 圆弧（45度）
        Fan2,
        Fan3,
        Fan4,
    }

    /// <summary>
    /// 类型
    /// </summary>
    public enum BrickType : byte
    {
        /// <summary>
        /// Also starts at 1, so a zero byte is no valid type.
        /// </summary>
        Normal = 1,
        Metal, // 需多次撞击消除
        Dynamite, // 炸弹
        Laser, // 激光
        Lightning, // 闪电
        Bullet, // 子弹
        BallGen, // 球产生器
    }
}
