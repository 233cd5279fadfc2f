/*
 * Derives allowable strengths for a steel section by taking the shared flexure, shear, tension and
 * compression limit evaluations and dividing each nominal value by a safety factor.
 * SectionStrength.evaluate builds one profile through SectionPropertiesHelper with the shape's
 * default material and feeds it to every check. MaxUniformLoad uses the same profile to turn
 * allowable moment and shear into the largest total uniform load on a span of length L. Results
 * are nullable, so a limit that yields no value leaves its field empty.
 */
using beamer.material;
using beamer.model.crosssection;
using beamer.model.material;
using beamer.model.shape;
using jalrofen.config;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.calculation.properties;
using ixsavo.dao;
using ixsavo.material;
using ixsavo.model;
using ixsavo.model.calculation;
using ixsavo.model.design;
using ixsavo.model.material;
using ixsavo.model.strength;
using ixsavo.steelaisc;
using ixsavo.steelaisc.compression;
using ixsavo.steelaisc.flexure;
using ixsavo.steelaisc.shear;
using ixsavo.steelaisc.tension;
using ixsavo.view;
using System.Linq;

namespace ixsavo.crosssection
{
    internal static class MaxUniformLoad
    {
        /// <summary>
        /// Used only as the Cb argument in maxUniformLoad; SectionStrength.flexure is called
        /// without Cb and passes null.
        /// </summary>
        private const double distributed_load_Cb = 1.1366223908918407;

        /// <summary>
        /// The allowable moment Mn / omega is converted to a line load by inverting M = wL²/8, and
        /// the allowable shear Vn / shearOmega by inverting V = wL/2. For example, with L = 8, Mn /
        /// omega = 80 and Vn / shearOmega = 60: m = 80 * 8 / 64 = 10 and v = 2 * 60 / 8 = 15.
        /// </summary>
        public static double? maxUniformLoad(section_properties profile, value_with_units L, double omega)
        {
            var ltb = Flexure.ltb(profile);
            var flexure = ixsavo.model.limitplots.FlexureLimit.eval(profile, (double)L, ltb, ltb?.Lp, distributed_load_Cb);
            var flexurePlot = flexure == null ? null : ixsavo.model.limitplots.FlexureLimit.min(flexure);
            var m = flexurePlot.map(a => a / omega).map(a => a * 8).map(a => a / ((double)L * (double)L));
            var shearPlot = ixsavo.model.limitplots.ShearLimit.min(Shear.nominalShearStrength(profile, null, null));
            var shearOmega = Shear.shearOmega(profile);
            var v = shearPlot.map(a => 2 * a).map(a => a / shearOmega).map(a => a / (double)L);
            // Only non-null candidates are compared, so if one limit is missing the other governs.
            // Multiplying the smaller line load by L gives the total load, 10 * 8 = 80 in the
            // example above.
            return new[] { m, v }.notNull().Min() * (double)L;
        }
    }

    internal static class SectionPropertiesHelper
    {
        public static section_properties properties(ShapeInfo shape, int degreesClockwise, double beamLength, (string, string, string)? materialCode = null)
        {
            // A material code tuple is looked up in the material database. Without one, the
            // default material for the shape's descriptor is used, which is the path
            // SectionStrength takes.
            var material = materialCode != null ? MaterialInfoDatabase.maybeGetByCode(materialCode.Value.Item1, materialCode.Value.Item2, materialCode.Value.Item3) : ShapeToDefaultMaterial.getDefaultMaterial(shape.getDescriptor());
            var crosssection = shape.createModel();
            // Strength values depend on the created cross-section model, the rotation and the beam
            // length, so the model has to exist before this call.
            var strengthValues = MaterialStrength.determineValues(crosssection, material, degreesClockwise, beamLength);
            return SteelProfile.create(MaterialTransform.create(material, strengthValues, new LightweightUserUnitsFacade(), true), shape, crosssection, degreesClockwise);
        }
    }

    internal static class SectionStrength
    {
        public static section_strength evaluate(ShapeInfo shape, int degreesClockwise, limits_model limits, value_with_units L)
        {
            var profile = SectionPropertiesHelper.properties(shape, degreesClockwise, (double)L);
            // Flexure, compression and tension yielding use a factor of 1.67, tension rupture uses
            // 2.0, and shear uses the section-dependent factor from Shear.shearOmega.
            return new section_strength
            {
                yield_stress = profile.yield_stress_Fy,
                ultimate_stress = profile.minimum_tensile_strength_Fu,
                max_unitform_load = MaxUniformLoad.maxUniformLoad(profile, L, 1.67),
                flexure = flexure(profile, L, 1.67),
                shear = shear(profile, Shear.shearOmega(profile)),
                tension = tension(profile, 1.67, 2.0),
                compression = compression(profile, L, 1.67),
            };
        }

        private static double? flexure(section_properties profile, value_with_units L, double omega, double? Cb = null)
        {
            var ltb = Flexure.ltb(profile);
            var flexure = ixsavo.model.limitplots.FlexureLimit.eval(profile, (double)L, ltb, ltb?.Lp, Cb);
            var flexurePlot = flexure == null ? null : ixsavo.model.limitplots.FlexureLimit.min(flexure);
            return flexurePlot.map(a => a / omega);
        }

        private static double? shear(section_properties profile, double omega)
        {
            var shearPlot = ixsavo.model.limitplots.ShearLimit.min(Shear.nominalShearStrength(profile, null, null));
            return shearPlot.map(a => a / omega);
        }

        private static double? tension(section_properties profile, double yieldingSafetyFactor, double ruptureSafetyFactor)
        {
            var strength = Tension.tensileStrength(profile, 0.75);
            var yielding = strength.yielding?.value.map(a => a / yieldingSafetyFactor);
            var rupture = strength.rupture?.value.map(a => a / ruptureSafetyFactor);
            // Yielding and rupture are each optional, and the smaller allowable value of those
            // present is returned.
            return new double?[] { yielding, rupture }.notNull().flatMap().min();
        }

        private static double? compression(section_properties shape, value_with_units L, double omega)
        {
            // L is passed for all three length arguments of the compression evaluation.
            var plot = Compression.eval(shape, (double)L, (double)L, (double)L);
            var v = plot != null ? ixsavo.model.limitplots.CompressionLimit.min(plot) : null;
            return v.map(a => a / omega);
        }
    }
}
