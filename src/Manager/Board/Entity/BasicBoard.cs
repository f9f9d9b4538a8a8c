/*
 * A board with only the base paddle behaviour and no pop effect.
 */
namespace App.Scripts.Custom.Manager.Board.Entity
{
    public class BasicBoard : BaseBoardEntity
    {
    }
}
