using System;

namespace App.Scripts.Utility
{
    /// <summary>
    /// On an enum member, its description ([EnumEntity("English")]); in EnumHelper's lists, one
    /// member: its value, name and description.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumEntity : Attribute
    {
        public int Value;
        public string Name;
        public string Description;

        public EnumEntity(string description)
        {
            Description = description;
        }

        public EnumEntity(int value, string name, string description)
        {
            Value = value;
            Name = name;
            Description = description;
        }
    }
}
