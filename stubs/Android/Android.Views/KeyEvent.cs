// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
namespace Android.Views;

public class KeyEvent : Java.Lang.Object
{
    public KeyEvent(KeyEventActions action, Keycode code)
    {
        Action = action;
        KeyCode = code;
        // Only letters, digits, space, comma, period, minus and Enter get a character here; any
        // other key gives 0, where Android reads it from the device's key character map.
        UnicodeChar = code switch
        {
            >= Keycode.A and <= Keycode.Z => 'a' + (code - Keycode.A),
            >= Keycode.Num0 and <= Keycode.Num9 => '0' + (code - Keycode.Num0),
            Keycode.Space => ' ',
            Keycode.Comma => ',',
            Keycode.Period => '.',
            Keycode.Minus => '-',
            Keycode.Enter => '\n',
            _ => 0,
        };
    }

    // A key press that types the character c.
    internal KeyEvent(KeyEventActions action, char c)
    {
        Action = action;
        UnicodeChar = c;
        KeyCode = c switch
        {
            >= 'a' and <= 'z' => Keycode.A + (c - 'a'),
            >= 'A' and <= 'Z' => Keycode.A + (c - 'A'),
            >= '0' and <= '9' => Keycode.Num0 + (c - '0'),
            ' ' => Keycode.Space,
            ',' => Keycode.Comma,
            '.' => Keycode.Period,
            '-' => Keycode.Minus,
            '\n' => Keycode.Enter,
            _ => Keycode.Unknown,
        };
    }

    public KeyEventActions Action { get; }
    public Keycode KeyCode { get; }
    public int UnicodeChar { get; }
}
