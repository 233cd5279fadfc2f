/*
 * Computes the flexural-torsional buckling critical stress of a compression member. F_cr turns the
 * elastic buckling stress from stress_F_e into a critical stress, and stress_F_e chooses a closed
 * form by the section's symmetry. Singly symmetric sections use the coupled quadratic and doubly
 * symmetric ones the torsional form over Ix + Iy. Any other symmetry goes to cubicEquationSolver,
 * which finds the smallest nonzero root of the coupled cubic with Newton's method, started around
 * the cubic's turning points. appliesToAngle is a separate slenderness test for single angles, and
 * EffectiveLengthFactor maps two flag pairs to a K factor.
 */
using jalrofen.util.collections;
using ixtaro.numerics;
using ixtaro.solvers;
using static ixsavo.model.calculation.symmetry;
using System;
using System.Linq;
using ixsavo.model.calculation;
namespace ixsavo.steelaisc.compression
{
    static class E4
    {
        // FLEXURAL-TORSIONAL BUCKLING OF SINGLE ANGLES
        static public bool appliesToAngle(section_properties profile)
        {
            // The larger of b and depth is divided by thickness; a null thickness makes the ratio
            // null, and the lifted comparison below then returns false.
            double? bt = Math.Max(profile.b.Value, profile.depth.Value) / profile.thickness;

            // For E = 29000 and Fy = 36 the limit is 0.71 × 28.38 ≈ 20.15, so a ratio of 6 / 0.25
            // = 24 returns true.
            double co = 0.71 * Math.Sqrt(profile.elastic_modulus_E / profile.yield_stress_Fy.Value);

            return bt > co;
        }

        static public double? F_cr(section_properties profile, effective_length effective_length, double Ag)
        {
            double? F_e = stress_F_e(profile, effective_length, Ag);

            // determine critical stress from the elastic buckling stress
            if (profile.yield_stress_Fy is null || F_e is null) return null;
            // Inelastic curve while Fy/Fe ≤ 2.25, elastic 0.877·Fe beyond it: Fy = 50, Fe = 100
            // gives 0.658^0.5 × 50 ≈ 40.6, while Fe = 20 (ratio 2.5) gives 0.877 × 20 ≈ 17.5. An
            // infinite Fe from the zero-length cases makes the ratio 0, so F_cr equals Fy.
            return profile.yield_stress_Fy / F_e <= 2.25
                    ? Math.Pow(0.658, profile.yield_stress_Fy.Value / F_e.Value) * profile.yield_stress_Fy.Value
                    : 0.877 * F_e.Value;
                                                            
        }

        static private double? stress_F_e(section_properties profile, effective_length effective_length, double Ag)
        {
            switch (profile.symmetry)
            {
                case singly_symmetric:
                    double EE = Math.Pow((profile.type switch
                    {
                        "c_channel" => (double?)effective_length.L_cx / profile.radius_of_gyration_r_xx,
                        "lipped_c_channel" => (double?)effective_length.L_cx / profile.radius_of_gyration_r_xx,
                        "t_beam" => (double?)effective_length.L_cy / profile.radius_of_gyration_r_yy,
                        "i_beam" => (double?)effective_length.L_cy / profile.radius_of_gyration_r_yy,
                        "angle" => (double?)effective_length.L_cy / profile.radius_of_gyration_r_ww,
                    })!.Value, 2);
                    // Zero slenderness gives no flexural limit, so Fe is infinite and F_cr reduces
                    // to Fy.
                    if (EE is 0) return Double.PositiveInfinity;
                    if (profile.warping_constant_C_w is null || profile.shear_modulus_G is null || profile.torsional_constant_J is null || profile.flexural_constant_H is null || profile.polar_radius_of_gyration_r_0 is null) return null;

                    double r_0 = profile.polar_radius_of_gyration_r_0.Value;
                    double H = profile.flexural_constant_H.Value;
                    // F_ey is the Euler stress about that axis, and F_ez is the torsional buckling
                    // stress over Ag·r_0².
                    double F_ey = profile.elastic_modulus_E * Math.PI * Math.PI / EE;
                    double F_ez = ((profile.elastic_modulus_E * Math.PI * Math.PI * profile.warping_constant_C_w.Value / (effective_length.L_cz * effective_length.L_cz))
                            + profile.shear_modulus_G.Value * profile.torsional_constant_J.Value)
                            / (Ag * r_0 * r_0);
                    // Smaller root of the coupled quadratic, always below both F_ey and F_ez: F_ey
                    // = 100, F_ez = 50, H = 0.8 gives 150/1.6 × (1 − √(1 − 16000/22500)) ≈ 93.75 ×
                    // 0.4625 ≈ 43.4.
                    return (F_ey + F_ez) / (2 * H)
                            * (1 - Math.Sqrt(1 - 4 * F_ey * F_ez * H / Math.Pow(F_ey + F_ez, 2)));

                case doubly_symmetric:
                    if (profile.warping_constant_C_w is null || profile.shear_modulus_G is null || profile.torsional_constant_J is null) return null;

                    // Fe here holds the elastic modulus, not a stress.
                    double Fe = profile.elastic_modulus_E;
                    double Cw = (double)profile.warping_constant_C_w;
                    double G = (double)profile.shear_modulus_G;
                    double J = (double)profile.torsional_constant_J;
                    double Ix = profile.inertia_Ix;
                    double Iy = profile.inertia_Iy;
                    // With no warping stiffness the L_cz term drops out, leaving only G·J over Ix
                    // + Iy.
                    return Cw is 0
                        ? G * J / (Ix + Iy)
                        : (Math.PI * Math.PI * Fe * Cw / (effective_length.L_cz * effective_length.L_cz) + G * J) / (Ix + Iy);

                default:
                    // Sections that are neither singly nor doubly symmetric need the full
                    // three-way coupled cubic.
                    return cubicEquationSolver(profile, effective_length, Ag);
            }
        } // end stress_F_e

        /// <summary>
        /// Returns infinity when either flexural length is zero and null when torsional or
        /// shear-center data is missing; otherwise the smallest nonzero root of the cubic in Fe.
        /// </summary>
        static private double? cubicEquationSolver(section_properties profile, effective_length lengths, double Ag)
        {
            // check for pathological cases
            if (lengths.L_cx is 0 || lengths.L_cy is 0)
                return Double.PositiveInfinity;

            // get all necessary variables
            if (profile.shear_modulus_G is null || profile.torsional_constant_J is null || profile.warping_constant_C_w is null || profile.polar_radius_of_gyration_r_0 is null)
                return null;

            var E = profile.elastic_modulus_E;
            var G = profile.shear_modulus_G.Value;
            var J = profile.torsional_constant_J.Value;
            var C_w = profile.warping_constant_C_w.Value;
            var r_0 = profile.polar_radius_of_gyration_r_0.Value;
            // Angles buckle about their principal axes, so the principal radii replace the
            // geometric ones.
            var r_x = profile.type == "angle" ? profile.radius_of_gyration_r_ww.Value : profile.radius_of_gyration_r_xx;
            var r_y = profile.type == "angle" ? profile.radius_of_gyration_r_zz.Value : profile.radius_of_gyration_r_yy;

            // reduce repeated calculations and describe terms that allow for a cubic to be defined by coefficients
            NumericValue a = NumericsExtensions.approx(Math.Pow(Math.PI, 2) * E / Math.Pow((double)lengths.L_cx / r_x, 2));
            NumericValue b = NumericsExtensions.approx(Math.Pow(Math.PI, 2) * E / Math.Pow((double)lengths.L_cy / r_y, 2));
            double c = (Math.Pow(Math.PI, 2) * E * C_w / Math.Pow(lengths.L_cz, 2) + G * J) / (Ag * r_0 * r_0);

            // Rotates the shear-center offset by −theta into the same principal axes the radii
            // use.
            double? x0 = profile.type == "angle" ? (profile.x0 * Math.Cos(-(double)profile.theta) - profile.y0 * Math.Sin(-(double)profile.theta)) : profile.x0;
            double? y0 = profile.type == "angle" ? (profile.x0 * Math.Sin(-(double)profile.theta) + profile.y0 * Math.Cos(-(double)profile.theta)) : profile.y0;
            if (x0 is null || y0 is null)
                return null;

            NumericValue d = NumericsExtensions.approx(Math.Pow((double)x0 / r_0, 2));
            NumericValue e = NumericsExtensions.approx(Math.Pow((double)y0 / r_0, 2));

            // coefficients of the cubic polynomial in Fe
            NumericValue var0 = (NumericValue)1 - d - e;
            // The four coefficients expand (F − a)(F − b)(F − c) − F²(F − b)·d − F²(F − a)·e,
            // where a and b are the flexural stresses, c the torsional stress, and d and e the
            // squared shear-center offsets over r_0.
            NumericValue var1 = -a - b - (NumericValue)c + d * b + e * a;
            NumericValue var2 = (a * b) + (b * (NumericValue)c) + (a * (NumericValue)c);
            NumericValue var3 = -a * b * (NumericValue)c;

            NumericValue dpy(NumericValue x)
            {
                NumericValue x2 = (x * x);
                NumericValue x3 = (x2 * x);
                return var0 * x3 + var1 * x2 + var2 * x + var3;
            }

            // Derivative of dpy, which Newton.solve needs alongside it; its own roots are the
            // cubic's turning points.
            NumericValue dpz(NumericValue x)
            {
                NumericValue x2 = (x * x);
                return 3 * var0 * x2 + 2 * var1 * x + var2;
            }

            // 1st step: find the turning points of the cubic
            var poly_roots = quadraticFormula(3 * var0.cleanValue(), 2 * var1.cleanValue(), var2.cleanValue());

            // 2nd step: use Newton's Method from starting guesses around the turning points
            var results_zipped_with_solutions = new double[] { 0.5 * poly_roots.Value.Item1, 0.5 * (poly_roots.Value.Item2 - poly_roots.Value.Item1) + poly_roots.Value.Item1, 1.5 * poly_roots.Value.Item2 }
                .map(
                x
                => (x, Newton.solve(dpy, dpz, (NumericValue)x)))
                .toArray();

            // Newton runs start at half the lower turning point, midway between the turning points
            // and at 1.5 times the upper one, so each root of the cubic gets a nearby start. Runs
            // that returned null and zero roots are dropped, and the smallest remaining root is
            // taken as Fe.
            return results_zipped_with_solutions
                .map(
                x
                => (root: x.Item2, residual: x.Item2 is null ? null : (double?)dpy(x.Item2.Value).cleanValue()))
                .sort(
                    x
                    => x.root?.cleanValue(), true)
                .toArray()
                .filter(
                    x
                    => x.residual.HasValue && x.root.HasValue && x.root.Value.isNotZero())
                .map(
                    x
                    => x.root.Value.cleanValue())
                .Min();
        }

        /// <summary>
        /// Gives the roots as (−b − √Δ)/2a then (−b + √Δ)/2a, or null when Δ is negative; the
        /// caller reads .Value, so the cubic's derivative must have real roots.
        /// </summary>
        static private (double, double)? quadraticFormula(double a, double b, double c)
        {
            var top = (b * b) - 4 * a * c;

            var x0 = (-b - Math.Sqrt(top)) / (2 * a);
            var x1 = (-b + Math.Sqrt(top)) / (2 * a);

            if (top >= 0)
                return (x0, x1);
            else
                return null;
        }
    } // end class E4_FlexuralTorsionalBucklingStrength

    /// <summary>
    /// Two flag pairs that EffectiveLengthFactor.K combines into a K factor.
    /// </summary>
    public struct end_conditions
    {
        public (bool, bool) a { get; set; }
        public (bool, bool) b { get; set; }
    }
    static class EffectiveLengthFactor
    {
        /// <summary>
        /// Rules are tested in order and the first match wins. Each rule lists both orders of a and
        /// b, so swapping them leaves K unchanged: a = (true, true), b = (false, true) matches the
        /// 0.8 rule, and so does the swapped pair. Six of the sixteen combinations, such as all
        /// four flags false, match no rule and return null.
        /// </summary>
        static public double? K(end_conditions conditions)
        {
            var a = conditions.a;
            var b = conditions.b;

            if (a.Item2 && a.Item1 && b.Item2 && b.Item1) { return 0.65; }
            if (a.Item2 && a.Item1 && !b.Item2 && b.Item1 || !a.Item2 && a.Item1 && b.Item2 && b.Item1) { return 0.8; }
            if (a.Item2 && a.Item1 && b.Item2 && !b.Item1 || a.Item2 && !a.Item1 && b.Item2 && b.Item1) { return 1.2; }
            if (!a.Item2 && a.Item1 && !b.Item2 && b.Item1) { return 1; }
            if (!a.Item2 && !a.Item1 && b.Item2 && b.Item1 || a.Item2 && a.Item1 && !b.Item2 && !b.Item1) { return 2.1; }
            if (a.Item2 && !a.Item1 && !b.Item2 && b.Item1 || !a.Item2 && a.Item1 && b.Item2 && !b.Item1) { return 2.0; }

            return null;
        }
    } // end class EffectiveLengthFactor
}
