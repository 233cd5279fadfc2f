/*
 * Minimises a function of one or more variables with a downhill simplex. The simplex has n+1
 * vertices: the start point plus one point per axis, offset by a step found by probing the
 * function. Each round replaces the worst vertex by reflecting it, then expanding or contracting,
 * or else shrinks every vertex toward the best one. A run stops when the relative spread of values
 * drops below TOLERANCE, or it returns null once its count of function evaluations reaches
 * MAX_ITERATIONS.
 */
using System;
using jalrofen.util.collections;

namespace jalrofen.structure.Solvers {
	class Simplex {
		private Func<double[], double> F;
		/// <summary>
		/// Factors for extrapolate: -1 reflects the worst vertex through the centroid of the
		/// others, 2 expands further, and 0.5 contracts.
		/// </summary>
		public double STEP_BACK = -1.0;
		public double STEP_SLOW = 0.5;
		public double STEP_FAST = 2.0;
		public int MAX_ITERATIONS = 10000;
		public double TOLERANCE = 1.0E-6;

		/// <summary>
		/// Wraps the scalar function as a one-element vector; the result is null when the search
		/// did not converge.
		/// </summary>
		public double? solve(Func<double, double> f, double x0) {
			var res = this.solve(x => f(x[0]), new[] {x0});
			return res?.first();
		}

		public double[] solve(Func<double[], double> f, double[] _x0) {
			F = f;
			var x0 = (double[]) _x0.Clone();

			var initialStep = calculateInitialStep(x0);

			double[,] p;
			double[] y;
			initialize(ref x0, initialStep, out p, out y);

			int iterations = 0;
			int n = x0.Length;
			int vertexCount = n + 1;
			// psum[i] is the sum of coordinate i over all vertices; extrapolate keeps it current
			// when it replaces a vertex.
			double[] psum = new double[n];
			for (int i = 0; i < n; ++i) {
				double sum = 0.0;
				for (int j = 0; j < vertexCount; ++j)
					sum += p[j, i];
				psum[i] = sum;
			}

			while (true) {
				// Despite its name, maxIndex ends on the vertex with the lowest value, and
				// indexSecondMin on the second highest.
				int maxIndex = 0;
				int indexSecondMin = 0;
				int indexMax = 1;
				if (y[0] > y[1]) {
					indexSecondMin = 1;
					indexMax = 0;
				}

				for (int index = 0; index < vertexCount; ++index) {

					if (y[index] <= y[maxIndex])
						maxIndex = index;
					if (y[index] > y[indexMax]) {
						indexSecondMin = indexMax;
						indexMax = index;
					} else if (y[index] > y[indexSecondMin] && index != indexMax)
						indexSecondMin = index;
				}

				// Relative spread between the highest and lowest value. For values 3 and 1 it is
				// 2·2/4 = 1.
				double spread = Math.Abs(y[indexMax]) == 0.0 && Math.Abs(y[maxIndex]) == 0.0
					? 0.0
					: 2.0 * Math.Abs(y[indexMax] - y[maxIndex]) /
					  (Math.Abs(y[indexMax]) + Math.Abs(y[maxIndex]));
				if (iterations >= MAX_ITERATIONS)
					return null;
				if (spread < TOLERANCE) {
					double[] result = new double[n];
					for (int index = 0; index < n; ++index)
						result[index] = p[0, index];
					return result;
				}

				// iterations counts function evaluations: two are assumed here, and one is given
				// back when no second trial runs.
				iterations += 2;
				double yTry = extrapolate(p, y, psum, n, indexMax, STEP_BACK);
				if (yTry <= y[maxIndex])
					yTry = extrapolate(p, y, psum, n, indexMax, STEP_FAST);
				else if (yTry >= y[indexSecondMin]) {
					double ySave = y[indexMax];
					yTry = extrapolate(p, y, psum, n, indexMax, STEP_SLOW);
					// Contraction did not beat the old worst value, so every other vertex moves
					// halfway toward the best one and is evaluated again.
					if (yTry >= ySave) {
						for (int i = 0; i < vertexCount; ++i) {
							if (i != maxIndex) {
								for (int j = 0; j < n; ++j)
									p[i, j] = (psum[j] = 0.5 * (p[i, j] + p[maxIndex, j]));

								y[i] = F(psum);
							}
						}

						iterations += n;
						for (int i = 0; i < n; ++i) {
							double sum = 0.0;
							for (int j = 0; j < vertexCount; ++j)
								sum += p[j, i];
							psum[i] = sum;
						}
					}
				} else
					--iterations;
			}
		}

		/// <summary>
		/// Runs 50 rounds, raising the step tenfold when the mean change per coordinate, relative
		/// to |f0|, is below 1, and cutting it tenfold above 10. It returns a hundredth of the
		/// final step.
		/// </summary>
		private double calculateInitialStep(double[] x0) {
			double step = 1.0;
			double[] x = (double[]) x0.Clone();
			int length = x.Length;
			double f0 = this.F(x);
			double scale = f0 == 0.0 ? 1.0 : Math.Abs(f0);
			int attempt = 0;
			while (attempt < 50) {
				double totalChange = 0.0;
				for (int i = 0; i < length; ++i) {
					x[i] = x0[i] + step;
					double fx = this.F(x);
					totalChange += Math.Abs(fx - f0);
					x[i] = x0[i] - step;
				}

				if (totalChange / (double) length / scale < 1.0)
					step *= 10.0;
				else if (totalChange / (double) length / scale > 10.0)
					step /= 10.0;
				++attempt;
			}

			return step / 100.0;
		}

		private void initialize(ref double[] x0, double initialStep, out double[,] p, out double[] y) {
			int length = x0.Length;
			int vertexCount = length + 1;
			p = new double[vertexCount, length];
			y = new double[vertexCount];
			double[] x = new double[length];
			for (int index = 0; index < length; ++index) {
				x[index] = x0[index];
				p[0, index] = x[index];
			}

			y[0] = F(x);
			for (int index = 0; index < length; ++index) {
				x[index] = x0[index] + initialStep;
				for (int j = 0; j < length; ++j)
					p[index + 1, j] = x[j];
				y[index + 1] = F(x);
				x[index] = x0[index];
			}
		}

		/// <summary>
		/// Computes psum·(1−fac)/n − p_h·((1−fac)/n − fac). With fac = −1 and n = 2 this gives psum
		/// − 2·p_h, the reflection of p_h through the centroid of the other vertices. The worst
		/// vertex is replaced only when the trial value is lower.
		/// </summary>
		private double extrapolate(
			double[,] p, double[] y, double[] psum, int n, int indexFMax, double fac) {
			double[] x = new double[n];
			double fac1 = (1.0 - fac) / (double) n;
			double fac2 = fac1 - fac;
			for (int index = 0; index < n; ++index)
				x[index] = psum[index] * fac1 - p[indexFMax, index] * fac2;
			double yTry = F(x);
			if (yTry < y[indexFMax]) {
				y[indexFMax] = yTry;
				for (int index = 0; index < n; ++index) {
					psum[index] += x[index] - p[indexFMax, index];
					p[indexFMax, index] = x[index];
				}
			}

			return yTry;
		}
	}
}
