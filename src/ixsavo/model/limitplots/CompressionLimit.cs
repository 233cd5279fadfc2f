/*
 * Computes the allowable axial compression for a profile. preCalc settles the safety factor and
 * the effective length factors, and its compression_params result feeds maybeLimits. maybeLimits
 * evaluates the nominal buckling strengths over the stressing lengths and reduces each one by the
 * safety factor. It then takes the smallest reduced strength and spreads it as a flat line over
 * the spans.
 */
#nullable enable


using jalrofen.util.collections;
using ixtaro.numerics;

using frame.model.integration;

using ixsavo.model.design;
using ixsavo.steelaisc.compression;
using ixsavo.model.limits;
using ixsavo.model.strength;
using ixsavo.model.calculation;

namespace ixsavo.model.limitplots
{
    internal static class CompressionLimit
    {
        public static compression_params preCalc(section_properties profile, limits_model model, frame_beam_solver_integration? frameBeam)
        {
            // The components of the frame's K tuple are swapped when the profile is rotated on its
            // side, so kx and ky follow the profile's own axes.
            double? frameKx = !profile.rotatedOnSide
                ? frameBeam?.compressionEffectiveLengthFactorK.Item2
                : frameBeam?.compressionEffectiveLengthFactorK.Item1;
            double? frameKy = !profile.rotatedOnSide
                ? frameBeam?.compressionEffectiveLengthFactorK.Item1
                : frameBeam?.compressionEffectiveLengthFactorK.Item2;
            compression_params compressionParams = new compression_params();
            // Each factor prefers the limits-model value, then the frame's value, then a default.
            // For example, with no model kx and a frame K of (0.7, 2.0) on an unrotated profile,
            // kx becomes 2.0.
            compressionParams.safetyFactor = (double?)model.compressionSafetyFactor ?? 1.67;
            compressionParams.kx = (double?)model.kx ?? frameKx ?? 1.0;
            compressionParams.ky = (double?)model.ky ?? frameKy ?? 1.0;
            compressionParams.kz = (double?)model.kz ?? 1.0;
            return compressionParams;
        }

        public static compression_limit? maybeLimits(section_properties profile, span_description[] partitioned, double beamLength, compression_params compression)
        {
            // Without both kx and ky no stressing lengths can be formed, so no limit is produced.
            if (!compression.kx.HasValue || !compression.ky.HasValue)
                return null;
            // A stressing length is the beam length times its K factor; for example, a 4.0 beam
            // with kx 1.0 and ky 0.5 gives 4.0 and 2.0.
            double stressing_length_x = beamLength * compression.kx.Value;
            double stressing_length_y = beamLength * compression.ky.Value;
            compression_strength? nominal = Compression.eval(profile, stressing_length_x, stressing_length_y, beamLength * compression.kz);
            compression_strength? allowedBreakdown = nominal == null ? null : new compression_strength()
            {
                torsionalBuckling = nominal.torsionalBuckling?.withSafetyFactor(compression.safetyFactor),
                flexuralBucklingXX = nominal.flexuralBucklingXX?.withSafetyFactor(compression.safetyFactor),
                flexuralBucklingYY = nominal.flexuralBucklingYY?.withSafetyFactor(compression.safetyFactor)
            };
            // The governing allowable is the smallest reduced mode that is present. If
            // Compression.eval gave nothing, or no mode has a value, the method returns null.
            double? min = allowedBreakdown == null ? null : CompressionLimit.min(allowedBreakdown);
            if (!min.HasValue)
                return null;
            var valueTuple = LimitPlots.maybeFlatLine(partitioned, (NumericValue)min.Value);
            return new compression_limit()
            {
                allowed = (NumericValue)min.Value,
                allowedVector = valueTuple.Value.Item2,
                allowedBySpan = valueTuple.Value.Item1,
                allowedBreakdown = allowedBreakdown
            };
        }

        /// <summary>
        /// Null modes are dropped by flatMap before the minimum is taken; for example, XX 120, YY
        /// null and torsion 90 give 90.
        /// </summary>
        public static double? min(compression_strength strength) => new double?[]
        {
            strength.flexuralBucklingXX?.value,
            strength.flexuralBucklingYY?.value,
            strength.torsionalBuckling?.value
        }.flatMap<double>().min<double>();
    }
}
