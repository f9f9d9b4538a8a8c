namespace App.Scripts.Custom.Manager.Ball
{
    /// <summary>
    /// Passes the ball being hidden, so one handler can serve many balls.
    /// </summary>
    public delegate void OnBallHide(BaseBallEntity ball);
}
