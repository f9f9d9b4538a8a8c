namespace Shapes2D
{
    /// <summary>
    /// Which shape type the meshes as rendered as.
    /// </summary>
    public enum ShapeType
    {
        /// <summary>
        /// Values are positional, Ellipse 0 through Path 4, so default(ShapeType) is Ellipse and
        /// inserting a type renumbers the rest.
        /// </summary>
        Ellipse, Polygon, Rectangle, Triangle, Path
    }

    /// <summary>
    /// A polygon preset which supplies certain properties to the shader.
    /// </summary>
    public enum PolygonPreset
    {
        /// <summary>Uses the custom polygon properties to construct the custom polygon.</summary>
        Custom,

        /// <summary>An equilateral equi-triangle with 3 sides.</summary>
        Triangle,

        /// <summary>A quad rotated by 45 degrees. Also 4 sides.</summary>
        Diamond,

        /// <summary>5 normally-proportioned sides for a pentagon.</summary>
        Pentagon,

        /// <summary>6 sides.</summary>
        Hexagon,

        /// <summary>7 sides.</summary>
        Heptagon,

        /// <summary>8 sides.</summary>
        Octagon,

        /// <summary>9 sides.</summary>
        Nonagon,

        /// <summary>10 sides.</summary>
        Decagon,

        /// <summary>11 sides.</summary>
        Hendecagon,

        /// <summary>12 sides.</summary>
        Dodecagon,

        /// <summary>A 5 point star.</summary>
        Star,

        /// <summary>A shape that resembles a sharp arrow.</summary>
        Arrow // special case, not actually a polygon
    }

    /// <summary>
    /// How the fill is done.
    /// </summary>
    public enum FillType
    {
        /// <summary>
        /// None is zero, so a default FillType means no fill; the values run up to Texture at 7.
        /// </summary>
        None, MatchOutlineColor, SolidColor, Gradient, Grid, CheckerBoard, Stripes, Texture
    }

    /// <summary>
    /// The type of gradient to apply
    /// </summary>
    public enum GradientType
    {
        /// <summary>
        /// Linear is zero and therefore the default gradient.
        /// </summary>
        Linear, Cylindrical, Radial
    }

    /// <summary>
    /// The axis over which to apply the <see cref="GradientType.Cylindrical"/> gradient type.
    /// </summary>
    public enum GradientAxis
    {
        /// <summary>
        /// Horizontal is zero and therefore the default axis.
        /// </summary>
        Horizontal, Vertical
    }
}
