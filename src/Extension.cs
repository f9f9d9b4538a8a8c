/*
 * Short extension methods over single Unity and .NET calls: they activate or hide objects, set a
 * layer, find descendants by dotted path, set one axis of a position, set scale, rotation and
 * parenting, change a graphic's alpha and parse text to an int.
 */
using UnityEngine;
using UnityEngine.UI;

namespace App.Scripts.Custom
{
    public static class Extension
    {
        public static void Show(this GameObject go)
        {
            go.SetActive(true);
        }

        public static void Hide(this GameObject go)
        {
            go.SetActive(false);
        }

        /// <summary>
        /// Acts on the component's whole GameObject, so every other component on it is activated or
        /// hidden with it.
        /// </summary>
        public static void Show(this Component component)
        {
            component.gameObject.SetActive(true);
        }

        public static void Hide(this Component component)
        {
            component.gameObject.SetActive(false);
        }

        public static void Layer(this GameObject go, int layer)
        {
            go.layer = layer;
        }

        /// <summary>
        /// The descendant at a dot-separated path of child names ("Position.Border.Brick"), or null.
        /// </summary>
        public static Transform FindByPath(this Transform transform, string path)
        {
            // Dots become slashes for Transform.Find, so "Position.Border.Brick" looks up
            // Position/Border/Brick. A child whose own name contains a dot cannot be reached this
            // way.
            return transform.Find(path.Replace('.', '/'));
        }

        public static T FindByPath<T>(this Transform transform, string path) where T : Component
        {
            var child = transform.FindByPath(path);
            // Returns null instead of calling GetComponent on a missing child.
            return child == null ? null : child.GetComponent<T>();
        }

        public static void SetPositionX(this Transform transform, float x)
        {
            // Transform.position returns a Vector3 copy, so the edited copy must be assigned back
            // for the move to take effect.
            var position = transform.position;
            position.x = x;
            transform.position = position;
        }

        public static void SetPositionY(this Transform transform, float y)
        {
            var position = transform.position;
            position.y = y;
            transform.position = position;
        }

        public static void LocalScale(this Transform transform, float scale)
        {
            transform.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>Sets the transform's parent, keeping its world position.</summary>
        public static void Parent(this Transform transform, Component parent)
        {
            // Passing true keeps the world position, rotation and scale, adjusting the local
            // values to fit the new parent.
            transform.SetParent(parent.transform, true);
        }

        public static void LocalScaleIdentity(this Component component)
        {
            component.transform.localScale = Vector3.one;
        }

        public static void LocalPositionIdentity(this Transform transform)
        {
            transform.localPosition = Vector3.zero;
        }

        public static void LocalRotationIdentity(this Transform transform)
        {
            transform.localRotation = Quaternion.identity;
        }

        public static void ColorAlpha(this Graphic graphic, float alpha)
        {
            // Graphic.color is also a struct value: it is copied, edited and written back.
            var color = graphic.color;
            color.a = alpha;
            graphic.color = color;
        }

        public static int ToInt(this string text)
        {
            // Throws on text that is not a whole number, such as "1.5" or "abc".
            return int.Parse(text);
        }
    }
}
