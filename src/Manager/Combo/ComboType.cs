/*
 * Names the two combo kinds, Hit and DestroyBrick.
 */
namespace App.Scripts.Custom.Manager.Combo
{
    public enum ComboType
    {
        Hit,
        DestroyBrick,
    }
}
