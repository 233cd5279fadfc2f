/*
 * Maps frame geometry between world coordinates and screen pixels. The bounding rectangle of the
 * frame's nodes is fitted into a screen rectangle to build a world-to-screen matrix. Helper
 * methods then push points through that matrix, or back through an inverse matrix into vectors in
 * user units.
 */
using jalrofen.vectors;
using jalrofen.drawing;
using ixtaro.numerics;
using jalrofen.util.collections;
using jalrofen.config;
using frame.model.file;
using jalrofen.app;

namespace frame.view.editor.render {
      internal static class RenderUtils {
          /// <summary>
          /// The steps apply left to right because points are multiplied as row vectors: first the
          /// world centre moves to the origin, then it is scaled evenly by fitScale with the Y axis
          /// flipped, then it moves to the screen centre. Using one scale for both axes keeps
          /// shapes undistorted.
          /// </summary>
          public static Matrix layoutWorldtoScreenTransform(rectangle worldFrame, rectangle screenFrame){
            var scale = screenFrame.fitScale(worldFrame);

            return Matrix.Translation(-worldFrame.Center._3d)
                * Matrix.Scaling(Vector.ofValues(scale, -scale, 1))
                * Matrix.Translation(screenFrame.Center._3d)
                ;
          }

          public static rectangle getBoundingRect(FrameDesignFile frame){
              // Padding in world units gives an empty or flat frame a nonzero extent, so the fit
              // has an area to scale into.
              var minSize = 5;
    
              if (frame.nodes.Length == 0){
                  return rectangle.around(Vector.dim2, minSize);
              }
    
              var worldFrame = rectangle.WrapperFor(frame.nodes.map(static (a) => a.location.toVector().ToPoint()).toArray());
    
              // When all nodes share one X, the width is 0; widening by minSize on each side gives
              // a width of 10.
              if (worldFrame.Width == 0){
                  worldFrame.A.X -= minSize;
                  worldFrame.B.X += minSize;
              }
              if (worldFrame.Height == 0){
                  worldFrame.A.Y -= minSize;
                  worldFrame.B.Y += minSize;
              }
    
              return worldFrame;
          }

          public static Vector toScreen(this Matrix worldToScreen, vector_with_units world){
              return toScreen(worldToScreen, world.toVector());
          }
          public static Vector toScreen(this Matrix worldToScreen, Vector world){
              // The point multiplies the matrix from the left; _2d keeps only the in-plane
              // components.
              return (world * worldToScreen)._2d;
          }
          /// <summary>
          /// screenToWorld is expected to undo the layout transform. Z is dropped, and X and Y are
          /// tagged as lengths and converted to the user's units.
          /// </summary>
          public static vector_with_units toWorld(Matrix screenToWorld, Vector screen, LightweightUserUnitsFacade units){
              var world = (screen * screenToWorld)._3d;
              return new vector_with_units {
                    x = world.X.withUnitsOf(MeasurementType.Length).losslessConvertToUserUnits("length", units),
                    y = world.Y.withUnitsOf(MeasurementType.Length).losslessConvertToUserUnits("length", units),
                  };
          }
      }
}
