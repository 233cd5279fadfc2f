using System;
using System.Linq;

namespace ixsavo
{
    namespace steelaisc
    {
        namespace flexure
        {
            static class F10
            {
                /// <summary>
                /// Returns the nominal flexural strength due to yielding.
                /// steel_yield_stress_Fy: steel yield stress
                /// elastic_section_modulus_S: elastic section modulus
                /// </summary>
                public static double yielding_Mp(double Fy, double S)
                {
                    double basic = 0.8 * Fy * S;
                    // The net result is 1.2·Fy·S. For example, Fy = 50 and S = 10 give 600.
                    return 1.5 * basic;
                }
            }

            public class F11
            {
                /// <summary>
                /// Returns the nominal flexural strength due to yielding.
                ///steel_elastic_modulus_E: steel elastic modulus
                ///steel_yield_stress_Fy: steel yield stress
                ///plastic_section_modulus_Z: plastic section modulus
                ///elastic_section_modulus_Sx: elastic section modulus
                ///depth_of_web: `h` according to the official codes
                ///width_of_flange: `b` according to the official codes
                ///limiting_length_for_yielding_Lp: unbraced length
                /// </summary>
                public static double? yielding_Mp(double E, double Fy, double Sx, double Z, double depth, double width, double Lb, bool loadedAboutMajorAxis, bool isRound)
                {
                    // Yielding applies to minor-axis bending, round bars, or major-axis bending
                    // with Lb·d/t² ≤ 0.08E/Fy. For example, E/Fy = 580 gives a limit of 46.4.
                    // Otherwise null is returned and lateral-torsional buckling governs.
                    if ((loadedAboutMajorAxis && Lb * depth / (width * width) <= 0.08 * E / Fy) || !loadedAboutMajorAxis || isRound)
                    {
                        double Mp_1 = Fy * Z;
                        // Fy·Z is capped at 1.6·Fy·Sx, so a large Z cannot exceed 1.6 times first
                        // yield.
                        double Mp_2 = 1.6 * Fy * Sx;
                        return Math.Min(Mp_1, Mp_2);
                    }
                    else
                    {
                        return null;
                    }
                }

                public static double? lateralTorsionalBuckling(double E, double Fy, double Sx, double depth, double width, double Lb, bool loadedAboutMajorAxis, bool isRound, double Cb)
                {
                    // Minor-axis or round bars have no lateral-torsional buckling, so null is
                    // returned.
                    if (!loadedAboutMajorAxis || isRound)
                    {
                        return null;
                    }
                    else
                    {
                        // MEMBERS BENT ABOUT THEIR MAJOR
                        // AXIS AND LOADED IN THE PLANE OF THE WEB
                        double lambda = Lb * depth / (width * width);
                        // At or below this ratio yielding governs, so this method returns null.
                        if (lambda <= 0.08 * E / Fy)
                        {
                            return null;
                        }
                        else if (lambda <= 1.9 * E / Fy)
                        {
                            double Mp;
                            double Mp_1;
                            Mp_1 = Fy * Sx;
                            // This is the inelastic range. For example, Cb = 1, Lb·d/t² = 100 and
                            // Fy/E = 1/580 give (1.52 − 0.047)·Fy·Sx = 1.473·Fy·Sx, which is then
                            // capped below.
                            Mp = Cb * (1.52 - 0.274 * Lb * depth / (width * width) * Fy / E) * Mp_1;
                            // plastic moment of a rectangular bar: Fy * Z, with Z = 1.5 * Sx
                            Mp = Math.Min(Mp, Fy * 1.5 * Sx);
                            return Mp;
                        }
                        else
                        {
                            double Mp;
                            // In the elastic range Fcr = 1.9·E·Cb/(Lb·d/t²), applied to Sx.
                            Mp = 1.9 * E * Cb / (Lb * depth / (width * width)) * Sx;
                            Mp = Math.Min(Mp, Fy * 1.5 * Sx);
                            return Mp;
                        }
                    }
                }
            }

            public class F12
            {
                public static double yielding_Mp(double Fy, double Sx)
                {
                    // F12 yielding is first yield Fy·Sx, with no plastic reserve.
                    return Fy * Sx;
                }
            }
        }
    }
}
