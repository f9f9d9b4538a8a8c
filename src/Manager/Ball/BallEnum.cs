/*
 * Identifies ball kinds; the members after None form blank-line-separated groups of three, so
 * Basic is 1 and Football is 27.
 */
namespace App.Scripts.Custom.Manager.Ball
{
    public enum BallEnum
    {
        /// <summary>
        /// None is 0, so a default-initialized field reads as no ball.
        /// </summary>
        None,

        Basic,
        Green,
        Purple,

        Line,
        Smile,
        Gem,

        Planet,
        Fire,
        Rainbow,

        Thorny,
        Beam,
        Poison,

        Tennis,
        Bolt,
        Disco,
        
        Yellow,
        Basketball,
        NinjaStar,
        
        Watermelon,
        Pizza,
        BeachBall,
        
        Egg,
        Clover,
        Metal,
        
        Lollipop,
        Eye,
        Football,
    }
}
