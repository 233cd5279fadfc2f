/*
 * Generic controller that links a portable root view of type V to a native controller. It holds
 * the native controller, creates the native view for the root, and passes wiring, unwiring and
 * view-model updates down the view tree. Context is kept as a serialized string.
 * `initializeNativeController` needs `nativeController` set first, and `createAndSetNativeView`
 * needs `view` set first.
 */
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.util;
using jalrofen.view;
using jalrofen.drawing;
using static jalrofen.util.JsonUtils;
using System;
using System.Threading.Tasks;

namespace jalrofen.view
{
    /// <summary>
    /// Cross-platform view controller implementation (MVC)
    /// </summary>
    internal class PortableController<V> : IPortableController where V : IPortableView
    {
        [Weak]
        private INativeController _nativeController;
        public INativeController nativeController { 
            get => _nativeController;
            set => _nativeController = value;
        }

        public V view { get; set; }

        public activity_props props { get; set; }

        public string contextData { get; set; }
        public user_context userContext { get; set; }

        public void initializeNativeController()
        {
            nativeController.portableController = this;
        }
        public void createAndSetNativeView(INativeViewFactoryArguments viewFactoryArguments)
        {
            IPortableView p = this.view;
            // No existing native view is passed, so the helper receives null for it.
            INativeView d = null;
            PortableViewHelper.wireUpInitializeAndCreate(p, viewFactoryArguments, d);
            nativeController.portableView = this.view;
        }
        public virtual void create()
        {
        }

        public virtual void destroy()
        {
            // `view?.` lets destroy run when there is no view; the references are dropped after
            // the view is destroyed.
            view?.destroy();
            view = default(V);
            nativeController = null;
        }

        public virtual void wireEvents()
        {
            PortableViewHelper.wireEvents(view);
        }

        public virtual void unwireEvents()
        {
            PortableViewHelper.unwireEvents(view);
        }

        public virtual void initView()
        {
        }

        public virtual void willRotate()
        {
        }

        public virtual void didRotate()
        {
        }

        public virtual void viewWillAppear()
        {
        }

        public virtual void deviceShaken()
        {
        }
        
        public virtual async Task<bool> isPopAllowed()
        {
            return true;
        }
        public void backButtonPressed()
        {
            // The task is not awaited, so this returns before the pop check finishes and
            // exceptions from it are not observed here.
            _asyncPopIfAllowed();
        }
        private async Task _asyncPopIfAllowed()
        {
            if (!await isPopAllowed())
                return;
            pop();
        }
        
        //Helpers
        protected void pop(object result = null)
        {
            // After `destroy` clears the native controller, this does nothing.
            this.nativeController?.goBack(result);
        }

        public virtual void onUpdateViewModel()
        {
            if (this.view != null)
                PortableViewHelper.runRecursively(this.view, (v) => v.onUpdateViewModel());
        }
        public T getContext<T>()
        {
            return deserialize<T>(this.contextData);
        }
        public T? maybeGetContext<T>() where T : struct
        {
            // No stored context gives null without deserializing.
            if (this.contextData == null)
                return null;
            return deserialize<T>(this.contextData);
        }
        public void setContext(object o)
        {
            this.contextData = maybeSerialize(o);
        }

        public virtual bool onKeyInput(string characters, SpecialKey? specialKey)
        {
            return false;
        }
        public void clearPortableFocus(FocusableView sender)
        {
            PortableViewHelper.runRecursively(this.view, (a) => a.onClearPortableFocus(sender));
        }
    }
}
