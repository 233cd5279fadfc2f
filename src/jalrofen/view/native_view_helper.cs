/*
 * Static helpers for native view trees: they wire or unwire events on a native view's portable
 * counterpart and its direct subviews, and run an action over a whole tree.
 */
using System;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.utils;

namespace jalrofen.view
{
    internal class NativeViewHelper
    {
        internal static void wireEvents(INativeView self)
        {
            //This is because I can conceive of wanting to create a view with native controls nested, basically just as an implementation detail.
            var wannaBeNativeView = self?.portableView as IWannaBeNativeView;
            // The portable view is only wired when it implements both `IWannaBeNativeView` and
            // `IPortableView`; otherwise `subview` is null and nothing is called.
            var subview = wannaBeNativeView as IPortableView;
            subview?.wireEvents();
            // Only direct subviews are called here; deeper levels depend on each subview's own
            // `wireEvents`.
            foreach (var nativeView in self.subviews)
                nativeView.wireEvents();
        }

        internal static void unwireEvents(INativeView self)
        {
            var wannaBeNativeView = self?.portableView as IWannaBeNativeView;
            var subview = wannaBeNativeView as IPortableView;
            subview?.unwireEvents();
            foreach (var nativeView in self.subviews)
                nativeView.unwireEvents();
        }

        public static void runRecursively(INativeView nview, Action<INativeView> a)
        {
            // Pre-order: the parent runs before its children, depth first.
            a(nview);
            foreach (var subview in nview.subviews)
                runRecursively(subview, a);
        }
    }
}
