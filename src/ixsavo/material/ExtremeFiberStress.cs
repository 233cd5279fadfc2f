/*
 * Works out the effective positive and negative extreme fiber strengths for a cross-section at a
 * given clockwise rotation. The section's rectangles are rotated first. A material stress is then
 * chosen: the single value from the material record when present, otherwise the lowest value
 * interpolated from the material's grid over all rectangles. getFiberStresses decides which
 * stresses act as positive and negative for the rotation, and computeGlulamVolumeFactor supplies a
 * multiplier that scales both. rotateRect and getFiberStresses handle only 0, 90, 180 and 270
 * degrees; any other angle goes to the assertion helper.
 */
using System;
using System.Linq;
using beamer.model.crosssection;
using beamer.model.material;
using beamer.view.dao;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.model.material;

namespace ixsavo.material {
    static class ExtremeFiberStress {
        public static fiber_stress_lookup
            determineFiberStress(
                CrossSectionModel? maybeSection,
                material_db_record material,
                int degreesClockwise,
                double? beamLength
            ) {
            // Rectangles are turned into the rotated frame, so later code reads Item1 as width and
            // Item2 as depth for this orientation. With no section the array is empty, which makes
            // the interpolation return null and the glulam factor null.
            var rects = (
                            maybeSection?.getRects()
                                        .map(
                                            a => rotateRect(
                                                a,
                                                degreesClockwise
                                            )
                                        )
                            ?? Array.Empty<(double, double)>()
                        ).toArray();

            // Each entry pairs a stress with a flag that is true for values taken directly from
            // the material record. The first element falls back to grid interpolation only when
            // the record has no single extremeFiberStress; the negative and YY entries come
            // straight from their record fields.
            var (xx, pos_xx, neg_xx) =
                (
                    material.extremeFiberStress.map(a => (a, true))
                 ??
                    interpolateMaxFiberStress(
                        rects,
                        material.extremeFiberStresses
                    )
                    , material.extremeFiberStressNegative.map(a => (a, true))
                    , material.extremeFiberStressYY.map(a => (a, true))
                );

            // The values are passed by position: the single stress fills getFiberStresses' pos_xx,
            // the record's negative value fills its neg_xx, and the record's YY value fills its
            // yy.
            var (effectivePositiveExtremeFiberStrength,
                    effectiveNegativeExtremeFiberStrength) =
                getFiberStresses(
                    xx,
                    pos_xx,
                    neg_xx,
                    degreesClockwise
                );

            var glulamFactor =
                computeGlulamVolumeFactor(
                    material,
                    beamLength,
                    degreesClockwise,
                    rects
                );
            // A null factor (not glulam, no rectangles, or not a vertical orientation) leaves the
            // strengths unscaled.
            var adjust = glulamFactor ?? 1;
            // Only the effective strengths are scaled and rounded with withSigFigs, and the flag
            // in each pair is kept. The three material fields return the unscaled record or
            // interpolated values.
            return new fiber_stress_lookup {
                effectivePositiveExtremeFiberStrength =
                    effectivePositiveExtremeFiberStrength
                       .map(a => (a.Item1.mul(adjust).withSigFigs(), a.Item2)),
                effectiveNegativeExtremeFiberStrength =
                    effectiveNegativeExtremeFiberStrength
                       .map(a => (a.Item1.mul(adjust).withSigFigs(), a.Item2)),
                materialExtremeFiberStress = xx,
                materialExtremeFiberStressNegative = pos_xx,
                materialExtremeFiberStressYY = neg_xx
            };
        }

        /// <summary>
        /// Returns the smallest stress across all rectangles, or null when the material has no grid
        /// or there are no rectangles.
        /// </summary>
        static (value_with_units, bool)?
            interpolateMaxFiberStress(
                (double, double)[] rects,
                (value_with_units, (value_with_units, value_with_units)[])[]
                ?
                extremeFiberStresses
            ) {
            if (extremeFiberStresses is null) {
                return null;
            }

            // For each rectangle, a value flagged as coming from the material database is used as
            // it is. Otherwise the grid is also read with width and depth swapped, and the lower
            // of the two readings is kept, flagged false. For example, 2000 at (3, 10) and 1800 at
            // (10, 3) give (1800, false).
            return rects
                  .map(
                      rect => {
                          (value_with_units interpolated, bool isFromMaterialDb) a =
                              GridInterpolation2d.computeValue(
                                  rect,
                                  extremeFiberStresses
                              );
                          if (a.isFromMaterialDb) {
                              return a;
                          }
                          (value_with_units interpolated, bool isFromMaterialDb) b =
                              GridInterpolation2d.computeValue(
                                  (rect.Item2, rect.Item1),
                                  extremeFiberStresses
                              );

                          return a.interpolated.ValueInDefaultUnits <
                                 b.interpolated.ValueInDefaultUnits
                                     ? a
                                     : (b.interpolated, false);
                      }
                  )
                  .Aggregate(
                      ((value_with_units interpolated,
                           bool isFromMaterialDb)?) null,
                      (
                          (value_with_units interpolated, bool
                                isFromMaterialDb)? accum,
                              (value_with_units interpolated,
                                  bool isFromMaterialDb) e) => {
                          // The fold keeps the running minimum; when two values are equal the
                          // later rectangle wins because the comparison is strict.
                          if (accum is null) return e;
                          var a = accum.Value;
                          return
                              a.interpolated.ValueInDefaultUnits <
                              e.interpolated.ValueInDefaultUnits
                                  ? accum
                                  : e;
                      }
                  );
        }

        /// <summary>
        /// Returns null unless the material is glulam, rectangles exist and the rotation counts as
        /// vertical. Otherwise length, depth and width each contribute a reference-over-actual
        /// ratio raised to the power 1/c.
        /// </summary>
        internal static double?
            computeGlulamVolumeFactor(
                material_db_record material,
                double? beamLength,
                int degreesClockwise,
                (double, double)[] rects
            ) {
            /*
             * Determine the glulam volume factor
             *
             * factor = (21.0ft/l)^(1/c) * (12.0in/d)^(1/c) * (5.125in/b)^(1/c), at most 1
             *   where:
             *     l = beam length
             *     d = depth
             *     b = width
             */
            var isGlulam = material.category == "glulam";
            var isSpSp = material.speciesCombination == "SP/SP";

            if (!isGlulam || rects.Length == 0
                          || !CrossSectionOrientation.isVertical(
                              degreesClockwise
                          )) {
                return null;
            }

            // The exponent is 1/20 for the SP/SP species combination and 1/10 for every other
            // glulam.
            var c = isSpSp ? 20.0 : 10.0;

            // Depth and width are the largest Item2 and the largest Item1 over all rectangles,
            // which may come from different rectangles. Both must be in the same default length
            // units as beamLength.
            var depth = rects.Max(a => a.Item2);
            var width = rects.Max(a => a.Item1);
            // With no beam length the length term is 1, so only depth and width reduce the factor.
            var a1 = beamLength is null
                         ? 1
                         : Math.Pow(
                             (21.0 * LengthUnits.Foot).ValueInDefaultUnits /
                             beamLength.Value,
                             1 / c
                         );
            var a2 = Math.Pow(
                (12.0 * LengthUnits.Inch).ValueInDefaultUnits / depth,
                1 / c
            );
            var a3 = Math.Pow(
                (5.125 * LengthUnits.Inch).ValueInDefaultUnits / width,
                1 / c
            );

            // Example with c = 10: a beam 42 ft long, 24 in deep and 5.125 in wide gives 0.5^0.1 ×
            // 0.5^0.1 × 1 ≈ 0.871. Members smaller than the reference sizes give a product above
            // 1, which is capped at 1 so the factor never raises strength.
            var glulamFactor =
                Math.Min(1, a1 * a2 * a3);
            return glulamFactor;
        }

        /// <summary>
        /// Maps the rotation to the stresses that act as positive and negative strength; pos_xx and
        /// neg_xx are the XX-direction values and yy is the YY value.
        /// </summary>
        static ((value_with_units, bool)?, (value_with_units, bool)?)
            getFiberStresses(
                (value_with_units, bool)? pos_xx,
                (value_with_units, bool)? neg_xx,
                (value_with_units, bool)? yy,
                int rotation
            ) {
            switch (rotation) {
            case 0:
                return (pos_xx, neg_xx);
            // When the section is upside down, the roles swap if a negative value exists. Without
            // one, the positive value is kept and the negative is null, which is the same result
            // as rotation 0 in that case.
            case 180:
                if (neg_xx != null) {
                    return (neg_xx, pos_xx);
                }

                var pos_xx_0 = pos_xx;
                (value_with_units, bool)? neg_xx_0 = null;
                return (pos_xx_0, neg_xx_0);
            // At 90 and 270 degrees the YY value is used when present, otherwise the XX positive
            // value, and no negative strength is reported.
            case 90: {
                var pos_xx_90 = yy ?? pos_xx;
                (value_with_units, bool)? neg_xx_90 = null;
                return (pos_xx_90, neg_xx_90);
            }
            case 270: {
                var pos_xx_270 = yy ?? pos_xx;
                (value_with_units, bool)? neg_xx_270 = null;
                return (pos_xx_270, neg_xx_270);
            }
            default:
                return
                    jalrofen.system.Conditions.assert.thisNeverReturns<(
                            (value_with_units, bool)?,
                            (value_with_units, bool)?)>(
                        $"This never happens, seriously.",
                        "efs-gfs-103"
                    );
            }
        }

        /// <summary>
        /// Quarter turns swap width and depth; half turns leave the rectangle unchanged.
        /// </summary>
        static (double, double)
            rotateRect((double, double) rect, int rotation) {
            switch (rotation) {
            case 0:
            case 180:
                return rect;
            case 90:
            case 270:
                return (rect.Item2, rect.Item1);
            default:
                return
                    jalrofen.system.Conditions.assert.thisNeverReturns<(
                            double,
                            double)>(
                        $"This never happens, seriously.",
                        "efs-rr-132"
                    );
            }
        }
    }
}
