/*
 * Keeps a static reference to the activity most recently created, started or resumed, so code
 * without one, like the drawing layer's font loading, can reach it. It also routes activity
 * results to callbacks: startActivity pairs each launch with a new request code and its callback,
 * and OnActivityResult removes and invokes the matching callback once, passing null when the
 * result is Canceled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.Collections.Concurrent;

namespace jalrofen.shafter.droid.view
{
    internal abstract class ActivityEx : Android.App.Activity
    {
        // static to responder
        public static ActivityEx Current { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Current = this;
        }

        protected override void OnStart()
        {
            base.OnStart();
            Current = this;
        }

        protected override void OnResume()
        {
            base.OnResume();
            Current = this;
        }

        // activity for result util
        static int activityCounterId;
        private readonly ConcurrentDictionary<int, Action<Intent>> activityResultListeners = new ConcurrentDictionary<int, Action<Intent>>();

        public void startActivity(Intent intent, System.Action<Intent> onResult)
        {
            // The counter is static, so request codes are unique across instances, but the
            // listeners belong to the instance that launched the activity.
            var reqCode = activityCounterId++; // request code to match the result
            activityResultListeners[reqCode] = onResult;
            StartActivityForResult(intent, reqCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (activityResultListeners.TryRemove(requestCode, out var action))
            {
                action?.Invoke((resultCode == Result.Canceled) ? null : data);
            }
        }
    }
}
