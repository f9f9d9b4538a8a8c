/*
 * Play-area borders (left, right and top), with Left pinned at 0.
 */
namespace App.Scripts.Custom._2_Play
{
    public enum BorderType
    {
        Left=0,
        Right,
        Top,
    }
}
