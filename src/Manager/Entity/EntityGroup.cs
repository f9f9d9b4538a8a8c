namespace App.Scripts.Custom.Manager.Entity
{
    /// <summary>
    /// Entity group names that EntityExtension shows each kind of entity under.
    /// </summary>
    public static class EntityGroup
    {
        public const string Ball  = "Ball";
        public const string Board = "Board";
        public const string Brick = "Brick";
        public const string Prop  = "Prop";
        public const string Equip = "Equip";
    }
}
