// Device runner: does the Android host's part for the app (stand-in, see stubs/Android), driven by commands on standard input.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using SkiaSharp;

const string AppAssembly = "Deflection";
// A fixed 1080 by 1920 pixel screen at density 2.625, where a device reads these from its
// hardware.
const int WidthPx = 1080;
const int HeightPx = 1920;
const float Density = 2.625f;

var types = LoadableTypes(Assembly.Load(AppAssembly));
var applicationType = types.Single(t => t.IsSubclassOf(typeof(Application)) && !t.IsAbstract);
var activityType = args.Length > 0
    ? types.FirstOrDefault(t => t.FullName == args[0]) ?? types.Single(t => t.Name == args[0])
    : types.SingleOrDefault(t => t.IsSubclassOf(typeof(Activity)) && !t.IsAbstract && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

// The runner prepares the main looper itself; on a device the platform does this before the app
// starts.
Looper.PrepareMainLooper();
Host.WidthPixels = WidthPx;
Host.HeightPixels = HeightPx;
Host.Density = Density;
var application = Host.CreateApplication(applicationType);
if (activityType == null)
{
    Console.WriteLine("no launcher activity in the app: name one on the command line");
}
else if (activityType.IsSubclassOf(typeof(Activity)))
{
    Host.StartActivity(new Intent(application, activityType), null, -1);
}
else
{
    Host.Settle();
    Host.StartActivity(PushIntent(activityType), null, -1);
}
Host.Settle();
Console.WriteLine("start: " + Top());

long clock = 0;
long downTime = 0;
string? line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    try
    {
        switch (words[0])
        {
            case "tap":
                Touch(MotionEventActions.Down, Number(words, 1), Number(words, 2));
                Touch(MotionEventActions.Up, Number(words, 1), Number(words, 2));
                break;
            case "drag":
                const int steps = 10;
                float x1 = Number(words, 1), y1 = Number(words, 2), x2 = Number(words, 3), y2 = Number(words, 4);
                Touch(MotionEventActions.Down, x1, y1);
                for (var i = 1; i <= steps; i++)
                {
                    Touch(MotionEventActions.Move, x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
                }
                Touch(MotionEventActions.Up, x2, y2);
                break;
            case "type":
                Host.Type(line.Trim()[4..].TrimStart());
                Host.Settle();
                break;
            case "key":
                if (words.Length < 2 || !Enum.TryParse<Keycode>(words[1], true, out var code))
                {
                    throw new FormatException("unknown key");
                }
                Host.Key(new KeyEvent(KeyEventActions.Down, code));
                Host.Key(new KeyEvent(KeyEventActions.Up, code));
                Host.Settle();
                break;
            case "back":
                Host.Key(new KeyEvent(KeyEventActions.Down, Keycode.Back));
                Host.Key(new KeyEvent(KeyEventActions.Up, Keycode.Back));
                Host.Settle();
                break;
            case "shot":
                if (words.Length < 2)
                {
                    throw new FormatException("shot FILE.png");
                }
                Shot(words[1]);
                break;
            case "quit":
                Console.WriteLine("quit");
                return;
            default:
                throw new FormatException("commands: tap X Y, drag X1 Y1 X2 Y2, type TEXT, key NAME, back, shot FILE.png, quit");
        }
        Console.WriteLine(words[0] + ": " + Top());
    }
    catch (Exception e)
    {
        if (e is not (FormatException or IndexOutOfRangeException))
        {
            Console.Error.WriteLine(e);
        }
        Console.WriteLine("error: " + e.Message);
    }
}

string Top() => (Host.Top?.GetType().FullName ?? "(none)") + (Host.Dialogs.Count > 0 ? " +dialog" : "");

float Number(string[] words, int index) => float.Parse(words[index], System.Globalization.CultureInfo.InvariantCulture);

// One touch event in screen pixels, 16 ms after the last; the queue and layout settle after it.
void Touch(MotionEventActions action, float x, float y)
{
    // Event times are made up: a down comes 1000 ms after the previous event, and any other event
    // 16 ms after it, rather than being read from the system uptime clock as on a device.
    clock += action == MotionEventActions.Down ? 1000 : 16;
    if (action == MotionEventActions.Down)
    {
        downTime = clock;
    }
    Host.Touch(MotionEvent.Obtain(downTime, clock, action, x, y, MetaKeyStates.None));
    Host.Settle();
}

void Shot(string file)
{
    using var bitmap = new SKBitmap(WidthPx, HeightPx);
    using (var canvas = new SKCanvas(bitmap))
    {
        canvas.Clear(SKColors.White);
        Host.Draw(new Canvas(canvas));
    }
    using var png = File.Create(file);
    bitmap.Encode(png, SKEncodedImageFormat.Png, 100);
}

// A portable controller opens as the app's pushp opens it: in the app's pushable activity, which the intent's
// extras tell which controller to create and for which user.
Intent PushIntent(Type controller)
{
    var framework = typeof(jalrofen.core.droid.app.NativeDroidUIFramework);
    string Key(string name) => (string)framework.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)!.GetRawConstantValue()!;
    var intent = new Intent(application, typeof(jalrofen.shafter.droid.view.NativeDroidPushableActivityController));
    intent.PutExtra(Key("controllerKey"), controller.FullName);
    intent.PutExtra(Key("userContextKey"), jalrofen.util.JsonUtils.serialize(jalrofen.app.App.Current.mobileApp.userContext, false));
    return intent;
}

static Type[] LoadableTypes(Assembly assembly)
{
    try
    {
        return assembly.GetTypes();
    }
    catch (ReflectionTypeLoadException e)
    {
        return e.Types.OfType<Type>().ToArray();
    }
}
