/*
 * Implements the shared behaviour of portable views that wrap a native view of type N, plus a
 * small builder for app-to-app link URLs. Native property writes and subview attachment go through
 * nativeInit, which queues them until onCreate runs them in order, creates the native view and
 * calls the create hook; after that they run at once. Touch callbacks drive hover state and, on a
 * release inside the frame, trigger, which runs Action, userAction and actionAsync on the main
 * thread. Painting, layout and invalidation are forwarded to the native view; a debouncer raised
 * by invalidate and cleared in onPaint limits posted redraws.
 */
namespace jalrofen.view
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using jalrofen.app;
	using jalrofen.drawing;
	using jalrofen.system;
	using jalrofen.util;
	using jalrofen.util.collections;
	using jalrofen.utils;
	using jalrofen.vectors;

	internal abstract class APortableView<N> : IPortableView<N> where N : class, INativeView
	{
		public List<IPortableView> subviews { get; } = new List<IPortableView>();

		public bool captureHitRegionTouchCompletely { get; set; } = true;

		public FocusContext focusContext { get; set; }
		public Vector? desiredSize { get; set; }
		public N nativeView { get; set; }

		public Action<IGraphics> Paint { get; set; }

		/// <summary>
		/// Reading alpha, hidden or backgroundColor dereferences nativeView, so they need it
		/// assigned; only frame falls back to an empty rectangle when nativeView is null.
		/// </summary>
		public double alpha
		{
			get => nativeView.alpha;
			set => nativeInit(() => nativeView.alpha = value);
		}

		public bool hidden
		{
			get => nativeView.hidden;
			set => nativeInit(() => nativeView.hidden = value);
		}

		public bool? hide { get; set; }
		public bool disabled { get; set; }

		public rectangle frame
		{
			get => nativeView?.frame ?? rectangle.emptyAtOrigin;
			set => nativeInit(() => nativeView.frame = value);
		}
		public color backgroundColor
		{
			get => nativeView.backgroundColor;
			set => nativeInit(() => nativeView.backgroundColor = value);
		}
		public INativeViewFactoryArguments nativeViewFactoryArguments { get; set; }
		public bool ReceivesDraggableTouch { get; set; }
		public bool clickThroughBackground { get; set; }
		/// <summary>
		/// Counts as hidden when fully transparent (alpha 0 or below) or when the native hidden
		/// flag is set.
		/// </summary>
		public bool isHidden => alpha <= 0 || hidden;
		public HapticFeedback hapticStrength { get; set; }
		/// <summary>
		/// Any non-default strength becomes soft for action feedback, so a view with click strength
		/// gets soft feedback when triggered; the default value gives none.
		/// </summary>
		HapticFeedback lowerHapticStrength => hapticStrength != default ? HapticFeedback.soft : HapticFeedback.none;

		public ListenersLauncher layoutListeners { get; } = new ListenersLauncher();

		public Action<IPortableView> Action { get; set; }
		public Func<Task> actionAsync { get; set; }
		public Func<IPortableView, bool> userAction { get; set; }
		public Action<(double, double)> onScroll { get; set; }
		public Action<(double, double, double)> onMagnify { get; set; }

		// INativeView ////////////////////////////////////////////////////////
		INativeView IPortableView.nativeView
		{
			get => nativeView;
			// Assigning through the interface casts to N, so a native view of another type throws
			// InvalidCastException.
			set => nativeView = (N)value;
		}

		public string Tag { get; set; }

		public Padding padding { get; set; }
		public Padding margin { get; set; }

		/// <summary>
		/// Starts true, so invalidate does nothing until onPaint first runs and clears it.
		/// </summary>
		bool ignoreInvalidate = true;
		/// <summary>
		/// Raised while an actionAsync run is in progress, so repeated triggers cannot start
		/// overlapping runs.
		/// </summary>
		protected FlagDebouncer waitingOnAsyncAction = new FlagDebouncer("async-action-running");

		public virtual void onCreate()
		{
			Conditions.assert.isFalse(created, "Portable views can only be created once.");
			// The queue is set to null before the queued actions run, so any nativeInit call made
			// by them, or afterwards, executes immediately instead of being queued again.
			var localActions = maybeQueuedActions.ToArray();
			maybeQueuedActions = null;
			localActions.forEach(a => a());
			// Queued actions run before nativeView.create(), so nativeView must already be
			// assigned when onCreate is called.
			nativeView.create();
			create();
			// Set last: onLayoutSubviews checks it, so layout is skipped until the create hook has
			// returned.
			created = true;
		}

		public virtual void create()
		{
		}

		/// <summary>
		/// Tears down subviews first, then the native view; clearing the queue drops any native
		/// work still waiting for onCreate.
		/// </summary>
		public virtual void destroy()
		{
			foreach(var subview in subviews)
				subview.destroy();
			nativeView?.destroy();
			nativeView = default;
			Paint = default;
			Action = default;
			maybeQueuedActions?.Clear();
		}

		public virtual void wireEvents()
		{
		}

		public virtual void unwireEvents()
		{
		}

		public void onPaint(IGraphics g)
		{
			ignoreInvalidate = false;
			ExceptionFlow.ui.silence(() =>
			{
				// Clearing the flag at the start of painting lets an invalidate raised during or
				// after this paint post a new redraw.
				paintDebouncer.clearFlagMutex();
				// Logical size is the frame's width and height, scaled by the device screen scale.
				g.setLogicalDimensions(frame.Width, frame.Height, Platform.Current.Device.DeviceScreenScale);
				paint(g);
				Paint?.InvokeEvent(g);
			}, detail: "apv-paint-1", recover: _ => renderErrorHandler(g));
		}

		public virtual void paint(IGraphics g)
		{
		}

		public void onLayoutSubviews()
			=> ExceptionFlow.ui.silence(() =>
			{
				if(created)
					LayoutSubviews();
			}, detail: "apv-layout-1");

		public virtual void LayoutSubviews()
		{
		}

		public virtual void style()
		{
		}

		private bool created;
		public void addSubviewsToBack(params IPortableView[] views)
			=> _addSubviews(views, addToFront: false);

		protected void maybeAddSubviews(params IPortableView[] views)
			=> addSubviews(views.notNull().toArray());

		public void addSubviews(params IPortableView[] views)
			=> _addSubviews(views, addToFront: true);

		/// <summary>
		/// The managed list is updated at once; native attachment waits for onCreate through
		/// nativeInit. Views without a native view get one created and wired first.
		/// </summary>
		void _addSubviews(IPortableView[] views, bool addToFront)
		{
			subviews.AddRange(views);
			nativeInit(() =>
			{
				foreach(var v in views)
				{
					if(v.nativeView is null)
					{
						var args = nativeViewFactoryArguments;
						INativeView instance = null;
						PortableViewHelper.wireUpInitializeAndCreate(in v, in args, in instance);
					}
				}

				// Evaluated only by ToArray after the loop above, so views just created contribute
				// their new native views.
				var nativeViews = views.Select(v => v.nativeView);
				if(!addToFront)
					nativeViews = nativeViews.Reverse();
				nativeView.addSubviews(nativeViews.ToArray());
			});
		}

		/// <summary> Makes the views the subviews, in their order: those no longer among them are removed, the new ones added. </summary>
		public void setSubviews(params IPortableView[] views)
		{
			foreach(var old in subviews.ToArray())
				if(!views.Contains(old))
					removeSubview(old);
			// addSubviews appends to the list, so the list is cleared and refilled below to match
			// the given order exactly.
			addSubviews(views.Where(v => !subviews.Contains(v)).ToArray());
			subviews.Clear();
			subviews.AddRange(views);
		}

		/// <summary>
		/// The list entry is removed immediately; the native removal is posted to the main thread
		/// and is not queued through nativeInit.
		/// </summary>
		public void removeSubview(IPortableView view)
		{
			subviews.Remove(view);
			UIFramework.Current.runOnMainThread(() =>
			{
				nativeView.removeSubview(view.nativeView);
			});
		}

		public virtual void onUpdateViewModel() => ExceptionFlow.ui.silence(tryUpdateViewModel, detail: "apv-ouvm-273");
		protected virtual void tryUpdateViewModel()
		{
		}

		readonly FlagDebouncer paintDebouncer = new FlagDebouncer("request-paint-debouncer");
		/// <summary>
		/// Posts a native invalidate only when raiseFlagMutex returns true; the flag is cleared at
		/// the start of onPaint, so requests made before that paint are posted as one.
		/// </summary>
		public virtual void invalidate()
		{
			if(ignoreInvalidate)
				return;

			nativeInit(() =>
			{
				if(paintDebouncer.raiseFlagMutex())
				{
					UIFramework.Current.runOnMainThreadAsync(() =>
					{
						nativeView?.invalidate();
					});
				}
			});
		}

		/// <summary>
		/// Skips both the first-paint check and the debouncer, and reaches direct children only,
		/// not deeper descendants.
		/// </summary>
		protected void invalidateThisAndChildren()
		{
			nativeInit(() =>
			{
				UIFramework.Current.runOnMainThreadAsync(() =>
				{
					nativeView.invalidate();
					foreach(var subview in subviews)
						subview.nativeView?.invalidate();
				});
			});
		}

		public void relayout() => relayout(null);

		void relayout(Action before)
		{
			nativeInit(() =>
			{
				UIFramework.Current.runOnMainThreadAsync(() =>
				{
					before?.Invoke();
					nativeView?.relayout();
				});
			});
		}

		/// <summary>
		/// The listener is queued on the main thread just before the native relayout;
		/// layoutListeners runs it when its listenersWrapperFromMainThread is next called.
		/// </summary>
		public void requestLayoutWithListener(Action after)
			=> relayout(() => layoutListeners.enqueueListenerFromMainThread(after));

		/// <summary>
		/// The synchronous and asynchronous branches are independent, so a view with both Action
		/// and actionAsync runs both.
		/// </summary>
		public virtual void trigger()
		{
			if(Action != null || userAction != null)
			{
				UIFramework.Current.runOnMainThreadAsync(() =>
				{
					ExceptionFlow.ui.silence(() =>
					{
						// userAction is always called when set; feedback plays if it returns true
						// or Action exists. For example, userAction returning false with no Action
						// plays nothing.
						if((userAction?.Invoke(this) ?? false) || Action != null)
							nativeView?.performHapticFeedback(lowerHapticStrength);
						Action?.Invoke(this);
					}, detail: "apv-t-324");
				});
			}
			if(actionAsync != null)
			{
				UIFramework.Current.runOnMainThreadAsync(async () =>
				{
					// Ignores this trigger while an earlier async action is still running.
					if(!waitingOnAsyncAction.raiseFlagMutex())
						return;

					nativeView?.performHapticFeedback(lowerHapticStrength);
					await ExceptionFlow.ui.silenceAsync(async () => await actionAsync.Invoke(), detail: "apv-t-332");
					waitingOnAsyncAction.clearFlagMutex();
					onDoneAsyncAction();
				});
			}
		}

		protected virtual void onDoneAsyncAction()
		{
		}

		List<Action> maybeQueuedActions = new List<Action>();
		/// <summary>
		/// Before onCreate actions are queued in call order; afterwards they run synchronously on
		/// the calling thread.
		/// </summary>
		public void nativeInit(Action a)
		{
			if(maybeQueuedActions != null)
				maybeQueuedActions.Add(a);
			else
				a();
		}

		public void TouchesBegan(touch_args args)
		{
			ExceptionFlow.ui.silence(() =>
			{
				if(actionAsync != null || Action != null)
				{
					// Only click strength plays at touch-down; other strengths play softened when
					// the action is triggered.
					if(hapticStrength == HapticFeedback.click)
						nativeView?.performHapticFeedback(hapticStrength);
				}

				touchesBegan(args);

				if(!disabled)
				{
					if(isPointInside(args.location))
						setHover(true);
				}
			}, detail: "apv-otb");
		}

		protected virtual void touchesBegan(touch_args args)
		{
		}

		public void TouchesMoved(touch_args args)
		{
			ExceptionFlow.ui.silence(() =>
			{
				touchesMoved(args);

				var pointInside = isPointInside(args.location);
				if(!disabled)
					setHover(pointInside);
			}, detail: "apv-otm");
		}

		protected virtual void touchesMoved(touch_args args)
		{
		}

		public virtual void TouchesEnded(touch_args args)
		{
			ExceptionFlow.ui.silence(() =>
			{
				touchesEnded(args);

				// Draggable views never trigger on release; otherwise the release must fall inside
				// the frame's own-size rectangle, regardless of clickThroughBackground.
				if(!disabled && !ReceivesDraggableTouch)
				{
					if(frame.OfSameSize().contains(args.location))
						trigger();
				}

				if(!disabled)
					setHover(false);
			}, detail: "apv-ote");
		}

		protected virtual void touchesEnded(touch_args args)
		{
		}

		public void TouchesCancelled(touch_args args)
		{
			ExceptionFlow.ui.silence(() =>
			{
				touchesCancelled(args);

				if(!disabled)
					setHover(false);
			}, detail: "apv-otc");
		}

		protected virtual void touchesCancelled(touch_args args)
			=> touchesCancelled(args.location);

		protected virtual void touchesCancelled(Vector location)
		{
		}

		public virtual INativeView createNativeViewFromGenericType(INativeViewFactoryArguments viewFactoryArgs)
			=> UIFramework.Current.createNativeView<N>(viewFactoryArgs);

		/// <summary>
		/// Ignores availableWidth and returns the height of the minimum size.
		/// </summary>
		public virtual double getMinimumHeight(double availableWidth)
			=> getMinimumSize().Y;

		public virtual Vector getMinimumSize()
			=> desiredSize ?? Vector.dim2;

		/// <summary>
		/// Content area: the frame reduced by OfSameSize, then inset by padding.
		/// </summary>
		protected rectangle renderFrame {
			get {
				var frame = this.frame;
				frame = frame.OfSameSize();
				return frame.Inset(padding);
			}
		}

		/// <summary>
		/// With clickThroughBackground only points over a visible subview count, checked
		/// recursively in that subview's coordinates. For example, point (50,20) over a subview
		/// whose frame starts at (40,10) is tested as (10,10).
		/// </summary>
		public bool isPointInside(Vector point)
			=> (clickThroughBackground)
				? subviews.Any(view => !view.isHidden && view.isPointInside(convertPointToView(point, view)))
				: frame.OfSameSize().contains(point);

		protected Vector convertPointToView(Vector point, IPortableView view)
			=> point - view.frame.A;

		public void configureForDraggableTouch()
			=> ReceivesDraggableTouch = true;

		public void deconfigureDraggableTouch()
			=> ReceivesDraggableTouch = false;

		protected bool isHover;
		protected bool isSelected;

		/// <summary>
		/// Redraws only when the value actually changes.
		/// </summary>
		public virtual void setHover(bool value)
		{
			if(isHover == value)
				return;
			isHover = value;
			invalidate();
		}

		public virtual void setSelected(bool value)
		{
			if(isSelected == value)
				return;
			isSelected = value;
			invalidate();
		}

		public virtual bool? shouldCaptureTouch(Vector position, Vector velocity)
			=> null;

		static void renderErrorHandler(IGraphics g)
		{
			// Without known logical dimensions nothing is drawn.
			if(g.LogicalWidth is null || g.LogicalHeight is null)
				return;

			var w = g.LogicalWidth.Value;
			var h = g.LogicalHeight.Value;
			g.FillRectangle(colors.Black.modulateAlpha(0.8).asBrush(), 0, 0, w, h);
			g.DrawString("error", Presentation.Current.XLargeFont, colors.White.asBrush(), new rectangle(0, 0, w, h).Inset(Presentation.Current.Margin));
		}

		/// <summary>
		/// Resets interaction state without invalidating.
		/// </summary>
		public virtual void recycle()
		{
			isHover = false;
			isSelected = false;
		}

		public virtual void onClearPortableFocus(FocusableView sender)
		{
		}
	}

	internal class AppToAppLink
	{
		public AppInfo target {get; set;}
		public AppInfo source {get; set;}
		public string path {get; set;}
		public QueryStringCollection query {get; set;}
		public string placement {get; set;} = "placement";
		public string campaignName {get; set;}

		/// <summary>
		/// Formats hostname/path?query, with query rendered through its ToString.
		/// </summary>
		public string url {
			get {
				Conditions.defensive.notEmpty(target?.appLinkHostname, "String is empty", "al-u-34");
				Conditions.defensive.notEmpty(path, "String is empty", "al-u-35");
				Conditions.defensive.notNull(query, "Expected not null", "al-u-36");
				return string.Format("{0}/{1}?{2}", target.appLinkHostname, path, query);
			}
		}

		/// <summary>
		/// Requires query to be set; overwrites the listed keys and returns this for chaining. The
		/// app value is null when source is not an IxtaroProduct.
		/// </summary>
		public AppToAppLink withDefaultParams() {
			query["app"] = (source as IxtaroProduct)?.jalrofenAppCode;
			query["ss"] = App.Current.mobileApp.sessionId.toBase64();
			query["ii"] = App.Current.mobileApp.ii.toBase64();
			query["dd"] = App.Current.mobileApp.jalrofenDeviceId.toBase64();
			query["cta"] = placement;
			return this;
		}
	}
}
