using jalrofen.drawing;
using jalrofen.vectors;


namespace ixsavo.view.beam
{
    ///<summary>
    /// Controller for actions slapped across a beamview.
    ///</summary>
    abstract class ButtonController : ITouchableController, ISelectableController
    {
        ///<summary>
        /// relative to a rectangle over the beamview.
        ///</summary>
        public Vector Location = Vector.dim2;

        /// <summary>
        /// The default hit area is 50 by 50. getPrimaryHitRegions uses Location and Size as they
        /// stand at call time.
        /// </summary>
        public Vector Size = new Vector(new double[] { 50, 50 });
        public abstract void Draw(IGraphics g);
        public double screenScale;

        /// <summary>
        /// Drag hooks do nothing unless overridden.
        /// </summary>
        public virtual void beginDraggingState(Vector location, Vector velocity) { }
        public virtual void endDraggingState() { }


        public virtual bool UpdateDrag(Vector location, Vector velocity) { return false; }

        ///<summary>
        /// see <see cref="jalrofen.drawing.rectangle"/>
        ///</summary>
        public rectangle[] getPrimaryHitRegions()
        {
            return new[] { rectangle.atLocationWithSize(Location, Size) };
        }
    }

}
