/*
 * String constants name the material categories carried by records and shapes, and one helper maps
 * a category to the key form used for names.
 */
namespace beamer.material;

internal static class MaterialCategory
{
    public const string Aluminum = "aluminum";
    public const string CastIron = "cast-iron";
    public const string Copper = "copper";
    public const string Magnesium = "magnesium";
    public const string Steel = "steel";
    public const string Titanium = "titanium";

    public const string Concrete = "concrete";
    public const string Plastic = "plastic";

    public const string Wood = "wood";
    public const string Glulam = "glulam";

    /// <summary>
    /// Only cast-iron changes, hyphen becoming underscore; every other value, including an unknown
    /// string, comes back unchanged.
    /// </summary>
    public static string toNLKey(string category)
    {
        return category == CastIron ? "cast_iron" : category;
    }
}
