/*
 * Scrolls its content by handling drags itself. A touch that moves more than 8 density-scaled
 * pixels along the scroll axis becomes a drag, which is taken away from child views when it is
 * intercepted. Each later move scrolls by the finger's travel, clamped to the content size.
 * Offsets convert between logical units and pixels by the density, and every scroll calls the
 * portable scroll view's Scrolled handler.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using jalrofen.vectors;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>A view whose content (its subviews, laid out in a content size) scrolls up and down by dragging.</summary>
	class NativeDroidVerticalScrollView : NativeDroidView, INativeScrollView {
		public NativeDroidVerticalScrollView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
		}

		protected virtual bool horizontal => false;

		/// <summary>
		/// ScrollX and ScrollY are in pixels, and dividing by the density gives logical units.
		/// </summary>
		public Vector contentOffset => Vector.ofValues(ScrollX / density, ScrollY / density);
		public Vector contentSize { get; set; } = Vector.ofValues(0, 0);
		public bool showsHorizontalScrollIndicator { get; set; }
		public bool showsVerticalScrollIndicator { get; set; }
		public bool pagingEnabled { get; set; }

		public void SetContentOffset(Vector offset, bool animated, bool zoomAnimated) {
			ScrollTo((int)Math.Round(offset.X * density), (int)Math.Round(offset.Y * density));
			scrolled();
		}

		public void disableScrollsToTop() {
		}

		float down;
		float last;
		bool dragging;

		float along(MotionEvent e) => horizontal ? e.GetX() : e.GetY();

		public override bool OnInterceptTouchEvent(MotionEvent ev) {
			switch (ev.ActionMasked) {
				case MotionEventActions.Down:
					down = last = along(ev);
					dragging = false;
					break;
				// At density 2 the finger must move more than 16 pixels from where it went down
				// before a drag starts. Returning true then takes the touch from the child, and
				// later events come to OnTouchEvent.
				case MotionEventActions.Move when !dragging && Math.Abs(along(ev) - down) > 8 * density:
					dragging = true;
					last = along(ev);
					break;
			}
			return dragging;
		}

		public override bool OnTouchEvent(MotionEvent e) {
			if (!dragging) {
				if (e.ActionMasked == MotionEventActions.Down) {
					down = last = along(e);
					// The down is claimed so that later moves arrive here even when no child takes
					// the touch. The base view still sees it and begins the portable touch.
					base.OnTouchEvent(e);
					return true;
				}
				// Moves within the threshold, and other actions such as a tap's Up, go to the base
				// view's touch handling.
				if (e.ActionMasked != MotionEventActions.Move || Math.Abs(along(e) - down) <= 8 * density)
					return base.OnTouchEvent(e);
				dragging = true;
				last = along(e);
			}
			if (e.ActionMasked == MotionEventActions.Move)
				scrollBy((int)(last - along(e)));
			last = along(e);
			if (e.ActionMasked is MotionEventActions.Up or MotionEventActions.Cancel)
				dragging = false;
			return true;
		}

		void scrollBy(int d) {
			if (horizontal)
				ScrollTo(Math.Clamp(ScrollX + d, 0, Math.Max(0, (int)(contentSize.X * density) - Width)), ScrollY);
			else
				ScrollTo(ScrollX, Math.Clamp(ScrollY + d, 0, Math.Max(0, (int)(contentSize.Y * density) - Height)));
			scrolled();
		}

		void scrolled() {
			if (portableView is PortableScrollView s)
				s.Scrolled?.Invoke(portableView);
		}
	}
}
