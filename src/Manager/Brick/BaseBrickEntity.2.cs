namespace App.Scripts.Custom.Manager.Brick
{
    /// <summary>
    /// Hands over the brick being hidden so handlers know which one.
    /// </summary>
    public delegate void OnBrickHide(BaseBrickEntity brick);
}
