/*
 * Lists device platforms; Android is an alias that shares the value of d.
 */
namespace jalrofen.app
{
    internal enum DevicePlatform
    {
        unknown,
        i,
        d,
        o,
        u,
        w,
        Android = d
    }
}
