/*
 * Names the glyph strings used as icons, each a single character from the Unicode private-use
 * area, so how it looks depends on the font that renders it. Members declared const can appear
 * where a constant expression is required, such as attribute arguments or switch cases. The rest
 * are read-only properties that return the same literal on each read.
 */
namespace jalrofen.app;

static class AppIcons
{
	public static string back => "\uF053";
    public static string settings => "\uF013";
    public static string rotate => "\uF021";
    public static string close => "\uF00D";
    public static string search => "\uF002";
    public static string trash => "\uF2ED";
    /**
     * fa-arrow-from-bottom
     * Apple San Francisco Symbol (vertical drop)
     */
    public const string arrowFromBottom = "\uF342";
	public static string chevronDown => "\uF078";
	public static string chevronUp => "\uF077";
	public static string export => "\uF08E";
	public static string verticalEllipsis => "\uF142";
	public const string plus = "\uF067";
	public static string edit => "\uF040";
	public static string undo => "\uF0E2";
	public static string redo => "\uF01E";
	public const string loadIcon = "\uF175";
	public const string fill = "\uF576";
	public static string crossSections => "\uF61F";
	public static string drawNew => "\uF5AE";
	public const string help = "\uF059";
	public const string loadCases = "\uF5FD";
	public const string pdf = "\uF1C1";
	public const string link = "\uF0C1";
	public const string save_as = "\uE182";
}
