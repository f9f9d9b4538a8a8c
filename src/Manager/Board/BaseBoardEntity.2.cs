using App.Scripts.Custom.Manager.Ball;

namespace App.Scripts.Custom.Manager.Board
{
    /// <summary>
    /// Supplies both the ball and the board it struck.
    /// </summary>
    public delegate void OnHitBoard(BaseBallEntity ball, BaseBoardEntity boardEntity);
}
