using System.Collections.Generic;
using System.Linq;

namespace jalrofen.view
{
    /// <summary>
    /// A native view written in portable views, for a platform whose toolkit lacks it:
    /// it stands as the native view of another portable view.
    /// </summary>
    internal class PortablePolyfillView : APortableView<IPlainNativeGroupView>, INativeView, IWannaBeNativeView
    {
        public IPortableView portableView { get; set; }

        /// <summary>
        /// The group view this polyfill draws into.
        /// </summary>
        public INativeView wrappedNativeView => nativeView;

        /// <summary>
        /// Derived from the portable subviews, so it follows that list.
        /// </summary>
        IEnumerable<INativeView> INativeView.subviews => subviews.Select(v => v.nativeView);

        /// <summary>
        /// Attaches native views only, leaving the portable subview list unchanged. Queued until
        /// creation.
        /// </summary>
        public void addSubviews(params INativeView[] views)
            => nativeInit(() => nativeView.addSubviews(views));

        public void removeSubview(INativeView view)
            => nativeInit(() => nativeView.removeSubview(view));

        public void performHapticFeedback(HapticFeedback strength)
            => nativeView?.performHapticFeedback(strength);
    }
}
