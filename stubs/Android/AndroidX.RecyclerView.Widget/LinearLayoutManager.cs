// Stand-in for the Android API (Xamarin.Android names): not the platform, only what the app calls.
using Android.Content;

namespace AndroidX.RecyclerView.Widget;

// Lays the list's items out in a vertical column (the recycler view stacks them).
public class LinearLayoutManager : RecyclerView.LayoutManager
{
    public LinearLayoutManager(Context? context)
    {
    }
}
