using System;
using System.Collections.Generic;
using System.Reflection;

namespace App.Scripts.Utility
{
    public static class EnumHelper
    {
        /// <summary>Every member of the enum, in declared order; a member without EnumEntity has its name as description.</summary>
        public static List<EnumEntity> EnumToList<T>() where T : Enum
        {
            var list = new List<EnumEntity>();
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attribute = field.GetCustomAttribute<EnumEntity>();
                var value = Convert.ToInt32(field.GetValue(null));
                list.Add(new EnumEntity(value, field.Name, attribute != null ? attribute.Description : field.Name));
            }

            return list;
        }

        /// <summary>Every member of the enum, keyed by its value.</summary>
        public static Dictionary<int, EnumEntity> EnumToDictionary<T>() where T : Enum
        {
            var dictionary = new Dictionary<int, EnumEntity>();
            foreach (var entity in EnumToList<T>())
            {
                dictionary[entity.Value] = entity;
            }

            return dictionary;
        }
    }
}
