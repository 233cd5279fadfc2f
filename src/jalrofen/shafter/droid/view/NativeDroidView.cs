using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.droid.drawing;
using jalrofen.vectors;
using jalrofen.view;

namespace jalrofen.shafter.droid.view {
	/// <summary>
	/// The Android view of a portable view: it takes its frame (in logical units) from the portable view,
	/// has it lay out its subviews and paint itself, and hands it the touches.
	/// </summary>
	class NativeDroidView : ViewGroup, IPlainNativeView {
		public NativeDroidView(Context context, IAttributeSet attributeSet) : base(context, attributeSet) {
			// A ViewGroup skips OnDraw unless this is cleared.
			SetWillNotDraw(false);
		}

		public IPortableView portableView { get; set; }

		readonly List<INativeView> _subviews = new();
		public IEnumerable<INativeView> subviews => _subviews;

		protected static float density => Platform.Current.Device.DeviceScreenScale;

		rectangle _frame;
		public rectangle frame {
			get => _frame;
			set {
				_frame = value;
				// The Android layout is in pixels. For example, logical 10..110 at density 2
				// becomes 20..220.
				Layout(px(value.Left), px(value.Top), px(value.Right), px(value.Bottom));
			}
		}

		static int px(double logical) => (int)System.Math.Round(logical * density);

		// A view shown again after it was hidden (TransitionAnimation shows a panel by its alpha alone).
		public double alpha {
			get => Alpha;
			set {
				Alpha = (float)value;
				if (value > 0)
					hidden = false;
			}
		}

		public bool hidden {
			get => Visibility != ViewStates.Visible;
			// Invisible keeps the view's place in the layout.
			set => Visibility = value ? ViewStates.Invisible : ViewStates.Visible;
		}

		public color backgroundColor { get; set; } = colors.Transparent;

		public virtual void create() {
		}

		public virtual void destroy() {
			(Parent as ViewGroup)?.RemoveView(this);
			portableView = null;
		}

		public void wireEvents() => NativeViewHelper.wireEvents(this);

		public void unwireEvents() => NativeViewHelper.unwireEvents(this);

		public void addSubviews(params INativeView[] views) {
			foreach (var v in views) {
				_subviews.Add(v);
				AddView(asView(v));
			}
		}

		public void removeSubview(INativeView view) {
			_subviews.Remove(view);
			RemoveView(asView(view));
		}

		/// <summary>
		/// Wrapped views are added through the view they wrap.
		/// </summary>
		static View asView(INativeView v) => v as View ?? (View)((IWannaBeNativeView)v).wrappedNativeView;

		public void invalidate() => Invalidate();

		public void relayout() => RequestLayout();

		// The stand-in host has no vibrator.
		public void performHapticFeedback(HapticFeedback strength) {
		}

		public virtual void captureAllPanning() => capturePanning = true;

		public void enableGestures() {
		}

		protected bool capturePanning;
		bool capturing;

		// A view that captures panning keeps the touch from the scroll view around it when it says so for the touch.
		void maybeCapture(IPortableView p, Vector location, Vector velocity) {
			// A null answer from shouldCaptureTouch counts as yes. Capturing happens at most once
			// per gesture, because it is reset on down.
			if (capturePanning && !capturing && p.shouldCaptureTouch(location, velocity) != false) {
				capturing = true;
				// This asks the parent and its ancestors not to intercept for the rest of the
				// gesture, so the scroll view stops taking it.
				Parent?.RequestDisallowInterceptTouchEvent(true);
			}
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b) {
			// The logical frame is rebuilt only when the pixels differ from it, so a frame set
			// through the setter keeps its exact values.
			if (px(_frame.Left) != l || px(_frame.Top) != t || px(_frame.Right) != r || px(_frame.Bottom) != b)
				_frame = new rectangle(l / density, t / density, (r - l) / density, (b - t) / density);
			// As on iOS, a view lays its subviews out after its parent's layout has set all it sets (frames, padding).
			pendingLayouts.Enqueue(this);
			// A layout started from within a layout listener is queued. The outermost call runs it
			// after the current one, in order. A view stays queued until its listener returns,
			// which is how nesting is detected.
			if (pendingLayouts.Count > 1)
				return;
			while (pendingLayouts.TryPeek(out var next)) {
				var p = next.portableView;
				p?.layoutListeners.listenersWrapperFromMainThread(p.onLayoutSubviews);
				pendingLayouts.Dequeue();
			}
		}

		static readonly Queue<NativeDroidView> pendingLayouts = new();

		protected override void OnDraw(Canvas canvas) {
			var g = DroidGraphics.create(canvas);
			// A transparent background is not filled.
			if (backgroundColor.A > 0)
				g.FillRectangle(backgroundColor.asBrush(), 0, 0, _frame.Width, _frame.Height);
			paint(g);
		}

		protected virtual void paint(IGraphics g) => portableView?.onPaint(g);

		Vector lastLocation;
		long lastTime;

		public override bool OnTouchEvent(MotionEvent e) {
			var p = portableView;
			if (p == null)
				return false;
			var location = Vector.ofValues(e.GetX() / density, e.GetY() / density);
			// dt is at least 1 ms, which avoids division by zero. Velocity is logical units per
			// ms. For example, 6 units in 3 ms gives 2.
			var dt = System.Math.Max(1, e.EventTime - lastTime);
			// Each down starts at zero velocity, so the last gesture's position is never used.
			var velocity = lastLocation == null || e.ActionMasked == MotionEventActions.Down ? Vector.ofValues(0, 0) : (location - lastLocation) / dt;
			lastLocation = location;
			lastTime = e.EventTime;
			var args = new touch_args { location = location, velocity = velocity, isMouse = false };
			switch (e.ActionMasked) {
				case MotionEventActions.Down:
					// Returning false on down hands the whole gesture to the views beneath.
					if (p is LabelView && !Focusable || p.ReceivesDraggableTouch || p.clickThroughBackground && !p.isPointInside(location))
						return false;
					capturing = false;
					maybeCapture(p, location, velocity);
					p.TouchesBegan(args);
					return true;
				case MotionEventActions.Move:
					if (!capturing && (velocity.X != 0 || velocity.Y != 0))
						maybeCapture(p, location, velocity);
					p.TouchesMoved(args);
					return true;
				case MotionEventActions.Up:
					p.TouchesEnded(args);
					// onTapped runs after the portable view has seen the end of the touch.
					onTapped();
					return true;
				case MotionEventActions.Cancel:
					p.TouchesCancelled(args);
					return true;
			}
			// Other actions, such as a second finger, are not consumed.
			return false;
		}

		protected virtual void onTapped() {
		}
	}
}
