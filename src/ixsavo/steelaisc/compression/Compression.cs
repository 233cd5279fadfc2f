/*
 * Computes nominal compressive strengths of a section for flexural buckling about two axes and for
 * torsional buckling. eval packs the three effective lengths into an effective_length and asks
 * CompressionSlenderness to classify the section. It then sends the section to non_slender or
 * slender, and returns null when no class results (unknown type or no yield stress). Both paths
 * pick radii of gyration, take critical stresses from E3 and E4 and return them as forces. The
 * nonslender path uses the gross area and the slender path the effective area from E7.
 */
namespace ixsavo.steelaisc.compression;

using ixsavo.model.strength;
using ixsavo.model.calculation;
using m = ixsavo.model.calculation;

static class Compression
{
    public const double SAFETY_FACTOR = 1.67;

    public static compression_strength? eval(section_properties profile, double KLx,
        double KLy, double KLz)
    {
      // Only the x and y lengths are also passed as plain numbers for the flexural checks; the z
      // length reaches the torsional check through this object alone.
      var input = new effective_length
      {
          L_cx = KLx,
          L_cy = KLy,
          L_cz = KLz
      };

      return CompressionSlenderness.evaluate(profile) switch
      {
          slenderness.nonslender => non_slender(profile, KLx, KLy, input),
          slenderness.slender => slender(profile, input, KLx, KLy),
          _ => null
      };
    }

    static compression_strength non_slender(section_properties profile, double Lcx,
        double Lcy, effective_length effectiveLength)
    {
        // eval reaches here only with Fy set, because the classification returns null without it;
        // the guard still keeps the .Value reads below from throwing.
        if (profile.yield_stress_Fy == null)
        {
            return new compression_strength()
            {
                flexuralBucklingXX = new strength_result(),
                flexuralBucklingYY = new strength_result(),
                torsionalBuckling = new strength_result()
            };
        }

        // Get Radii of gyration
        double r_xx = profile.type == "angle"
            ? profile.radius_of_gyration_r_zz!.Value
            : profile.radius_of_gyration_r_xx;
        // Only the exact type "angle" switches to the principal-axis radii r_zz and r_ww, which
        // must then be present or .Value throws; "lipped_angle" keeps r_xx and r_yy.
        double r_yy = profile.type == "angle"
            ? profile.radius_of_gyration_r_ww!.Value
            : profile.radius_of_gyration_r_yy;

        // Eq. E3-2 for flexural XX and YY
        double F_cr_xx = E3.F_cr(profile.yield_stress_Fy.Value,
            profile.elastic_modulus_E, Lcx / r_xx) * profile.gross_area;
        // E3 returns a stress, turned into a force with the gross area: Fy 50, E 29000 and Lc/r
        // 100 give Fe ≈ 28.6, Fy/Fe ≈ 1.75 and a stress ≈ 24.1.
        double F_cr_yy = E3.F_cr(profile.yield_stress_Fy.Value,
            profile.elastic_modulus_E, Lcy / r_yy) * profile.gross_area;

        // Torsional
        double? F_cr = null;

        // Non-angles always get a torsional value, angles only when E4.appliesToAngle agrees;
        // otherwise F_cr stays null and the lifted multiplication keeps the result null.
        if (profile.type != "angle" ||
            (profile.type == "angle" && E4.appliesToAngle(profile)))
        {
            F_cr = E4.F_cr(profile, effectiveLength, profile.gross_area);
        }

        var F_cr_torsion = F_cr * profile.gross_area;

        // Collate
        return new compression_strength()
        {
            flexuralBucklingXX = new strength_result()
            {
                value = F_cr_xx,
            },
            flexuralBucklingYY = new strength_result()
            {
                value = F_cr_yy
            },
            torsionalBuckling = new strength_result()
            {
                value = F_cr_torsion
            }
        };
    }

    static compression_strength slender(section_properties profile, effective_length input,
        double Lcx, double Lcy)
    {
        if (profile.yield_stress_Fy == null)
        {
            return new compression_strength()
            {
                flexuralBucklingXX = new strength_result(),
                flexuralBucklingYY = new strength_result(),
                torsionalBuckling = new strength_result()
            };
        }

        // Get Radii of gyration
        double r_xx = profile.type == "angle"
            ? profile.radius_of_gyration_r_zz!.Value
            : profile.radius_of_gyration_r_xx;
        double r_yy = profile.type == "angle"
            ? profile.radius_of_gyration_r_ww!.Value
            : profile.radius_of_gyration_r_yy;

        // Eq. E3-2 for flexural XX and YY
        double F_cr_xx = E3.F_cr(profile.yield_stress_Fy.Value,
            profile.elastic_modulus_E, Lcx / r_xx);

        // Each flexural stress is scaled by the effective area E7.Ae computes at that same stress,
        // instead of by the gross area.
        var F_cr_xx_prime = F_cr_xx * E7.Ae(profile, F_cr_xx);

        double F_cr_yy = E3.F_cr(profile.yield_stress_Fy.Value,
            profile.elastic_modulus_E, Lcy / r_yy);

        var F_cr_yy_prime = F_cr_yy * E7.Ae(profile, F_cr_yy);

        // Torsional
        double? F_cr = profile.type == "angle" && !E4.appliesToAngle(profile) ? null : E4.F_cr(profile, input, profile.gross_area);

        // Ae is requested only when a torsional stress exists, so an excluded angle ends with a
        // null torsional result.
        var F_cr_prime = F_cr.HasValue ? F_cr.Value * E7.Ae(profile, F_cr.Value) : null;
        var F_cr_torsion_prime = F_cr_prime;

        // Collate
        return new compression_strength()
        {
            flexuralBucklingXX = new strength_result()
            {
                value = F_cr_xx_prime
            },
            flexuralBucklingYY = new strength_result()
            {
                value = F_cr_yy_prime
            },
            torsionalBuckling = new strength_result()
            {
                value = F_cr_torsion_prime
            }
        };
    }
}
