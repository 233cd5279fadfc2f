using System;
using jalrofen.drawing;
using jalrofen.vectors;

namespace beamer.view.render
{
    /// <param name="maybeXVector"> index coordinates from 0 through 1: Section positions at which to sample the deflection relative to the whole section.</param>
    /// <param name="deflectionVector"> A function of the above index: How deep (which way, too) the beam deflects at each position .</param>
    internal class QuadRenderer
    {
        public readonly Vector xVector;
        public readonly Vector yVector;

        /// <param name="maybeXVector">If no X vector is given, create an evenly spaced vector to match the size of the given y</param>
        public QuadRenderer(Vector deflectionVector, Vector maybeXVector = null)
        {
            int resampleSize = deflectionVector.Length;
            var resampleBuffer = new Vector.ResampleBuffer { srcX = new double[resampleSize], srcY = new double[resampleSize] };
            var resampleBuffer2 = new Vector.ResampleBuffer { srcX = new double[resampleSize], srcY = new double[resampleSize] };

            yVector = deflectionVector;
            // The default x runs evenly from 0 to 1 with one point per deflection sample. For
            // example, 3 samples give 0, 0.5 and 1.
            xVector = maybeXVector ?? Vector.Linear(0, 1, deflectionVector.Length);
            // Resampling replaces both vectors through out parameters. The stored vectors may
            // therefore differ in length from deflectionVector.
            Vector.AdaptiveResample(xVector, yVector, out xVector, out yVector, 0.25, 8,
                resampleBuffer, resampleBuffer2);
        }

        /// <summary>
        /// The path is open. It runs back along the base edge and then forward along the edge
        /// offset by v, and both edges are bent by the same deflection.
        /// </summary>
        public IGraphicsPath CreateOpenBentQuad(Vector pt, Vector u, Vector v)
        {
            IGraphicsPath graphicsPath = new GraphicsPath();
            graphicsPath.FillMode = FillMode.Alternate;
            var fwd = computeForwardPath(pt, u, v);
            var bwd = computeBackwardPath(v, fwd);
            graphicsPath.AddLines(bwd);
            graphicsPath.AddLines(fwd);
            return graphicsPath;
        }

        private point[] computeForwardPath(Vector pt, Vector u, Vector v)
        {
            double[] xVectorValues = xVector.values;
            double[] yVectorValues = yVector.values;
            int numVectorValues = xVectorValues.Length;

            var fwd = new point[numVectorValues];
            // This is u's unit vector turned a quarter turn about Z. It makes deflection offsets
            // perpendicular to u whatever u's length.
            var normal = u.Unit * Matrix.RotationZ(Math.PI * 0.5);
            for (var i = 0; i < numVectorValues; ++i)
            {
                double x = xVectorValues[i];
                var fPt = new point(
                    pt.X + x * u.X + v.X + yVectorValues[i] * normal.X,
                    pt.Y + x * u.Y + v.Y + yVectorValues[i] * normal.Y);
                fwd[i] = fPt;
            }

            return fwd;
        }

        private point[] computeBackwardPath(Vector up, point[] forward, Vector bias = null)
        {
            int numVectorValues = forward.Length;
            var bwd = new point[numVectorValues];

            // A null bias adds nothing.
            float xBias = bias is null ? 0 : (float)bias.X;
            float yBias = bias is null ? 0 : (float)bias.Y;

            // Filling in reverse makes the last backward point sit directly under fwd[0]. The join
            // between the two runs therefore forms the quad edge at x 0.
            for (var i = 0; i < numVectorValues; ++i)
                bwd[numVectorValues - i - 1] = new point(
                    forward[i].X - up.Xf + xBias,
                    forward[i].Y - up.Yf + yBias);
            return bwd;
        }
    }
}
