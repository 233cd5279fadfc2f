using System;

namespace jalrofen.view
{
    /// <summary>
    /// Joins a portable view to its native view and walks portable view trees.
    /// </summary>
    internal static class PortableViewHelper
    {
        /// Creates the native view of the portable view (unless one is given), links the two and creates the portable view.
        public static void wireUpInitializeAndCreate(in IPortableView view, in INativeViewFactoryArguments args, in INativeView instance)
        {
            // Stores the arguments before the native view is created. Both links are set before
            // onCreate and style run, so those can reach the native view and back.
            view.nativeViewFactoryArguments = args;
            var nativeView = instance ?? view.createNativeViewFromGenericType(args);
            view.nativeView = nativeView;
            nativeView.portableView = view;
            view.onCreate();
            view.style();
        }

        public static void wireEvents(IPortableView view)
        {
            if (view != null)
                runRecursively(view, v => v.wireEvents());
        }

        public static void unwireEvents(IPortableView view)
        {
            if (view != null)
                runRecursively(view, v => v.unwireEvents());
        }

        public static void runRecursively(IPortableView view, Action<IPortableView> a)
        {
            a(view);
            // Iterates a copy, so the action may add or remove subviews. Each view is visited
            // before its children.
            foreach (var subview in view.subviews.ToArray())
                runRecursively(subview, a);
        }
    }
}
