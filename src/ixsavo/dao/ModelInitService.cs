/*
 * Builds starting beam analysis models: one base setup and a table of named templates that add
 * supports and loads to it. createEmptySetup assembles a beam of length beamLength with an IPE 200
 * geometry, A36 material and a fixed deflection limit, then runs the result through design-file
 * migration. Each template factory starts from a new createEmptySetup result, so each call returns
 * an independent model. createTemplates returns the factories uninvoked, while
 * createRandomTemplate and createTemplateByName each invoke a single one. Settings and units are
 * read from the running application's user settings on every access.
 */
using beamer.material;
using beamer.model.material;
using beamer.model.shape;
using jalrofen.app;
using jalrofen.config;
using jalrofen.util.collections;
using ixtaro.numerics;
using ixsavo.material;
using ixsavo.model;
using ixsavo.model.design;
using ixsavo.model.material;
using ixsavo.view.design.controller;
using System;

namespace ixsavo.dao
{
    internal static class ModelInitService
    {
        /// <summary>
        /// These properties are read from App.Current on every access and are not cached, so the
        /// models built here follow whatever settings the application holds at call time.
        /// </summary>
        static UserSettings userSettings { get { return App.Current.UserSettings; } }
        static LightweightUserUnitsFacade units { get { return userSettings.UnitSettings; } }

        /// <summary>
        /// Template positions are fractions of this value, such as beamLength / 2 = 4.0, passed
        /// with units to the ModelInitHelper factories. createEmptySetup instead multiplies it by
        /// the setup length unit factor.
        /// </summary>
        static readonly double beamLength = 8.0;

        public static BeamAnalysisModel createEmptySetup(bool reusable, bool crossSection)
        {
            // Only the denominator is stored, and it is 360 for every setup built here.
            var limits = 360;
            var geometry = createIPE200(crossSection, units);
            // len carries units, and its ValueInDefaultUnits is what the material strength lookup
            // below receives, so strength values follow the scaled length rather than the raw 8.0.
            var len = beamLength * ModelInitHelper.setupLengthUnits(units);
            // A36 is used whatever the geometry. Its strength values are determined with a null
            // cross-section model and null rotation, unlike SectionPropertiesHelper, which passes
            // the created shape model and its angle.
            var material = MaterialTransform.create(MaterialInfoDatabase.A36, MaterialStrength.determineValues(null, MaterialInfoDatabase.A36, null, len.ValueInDefaultUnits), units, true);

            // Callers receive the model returned by migration, not the BeamAnalysisFile built
            // here, so migration sees the user settings before any template adds loads or
            // supports.
            return MigrateDesign.migrateDesignFile(
                new BeamAnalysisFile()
                {
                    version = "6.1",
                    isReusable = reusable,
                    beamLength = len,
                    crossSection = geometry,
                    material = material,
                    limits = new limits_model()
                    {
                        deflectionLimitDenominator = limits
                    }
                }, userSettings
            );
        }

        /// <summary>
        /// Unlike createIPE200, this method leaves inertia and area unconverted to user units. Its
        /// reference carries SI and US designations but no EU one, and is attached only when
        /// crossSection is true.
        /// </summary>
        public static geometry_model createDefaultGeometryModel(bool crossSection)
        {
            return new geometry_model()
            {
                momentOfInertia = (14200 * InertiaUnits.Centimeter.key),
                area = 114 * AreaUnits.Centimeter,
                renderHint = "i_beam",
                reference = crossSection ? new cross_section_reference
                {
                    designationId = "6DVggtkeW0SBYUBSpF-pqA",
                    designationSI = "W250X89",
                    designationUS = "W10X60",
                } : null,
            };
        }

        public static geometry_model createIPE200(bool crossSection, LightweightUserUnitsFacade units)
        {
            return new geometry_model()
            {
                momentOfInertia = (1943 * InertiaUnits.Centimeter.key).losslessConvertToUserUnits("inertia", units),
                area = (28.5 * AreaUnits.Centimeter).losslessConvertToUserUnits("area", units),
                renderHint = "i_beam",
                reference = crossSection ? new cross_section_reference
                {
                    designationId = "Z573lR93SECudie-wz0r3g",
                    designationSI = "IPE 200",
                    designationEU = "IPE 200"
                } : null,
            };
        }

        /// <summary>
        /// Each entry pairs a name with a factory, and nothing is built until a factory is invoked.
        /// Each invocation calls createEmptySetup again, so templates never share a model or its
        /// support and load lists. Array order matters to createRandomTemplate, which skips index
        /// 0.
        /// </summary>
        public static (string, Func<BeamAnalysisModel>)[] createTemplates(bool reusable, bool crossSection)
        {
            return new (string, Func<BeamAnalysisModel>)[] {
                ("empty", () => createEmptySetup(reusable, crossSection)),
                ("cantilever-with-point-load", () => {
                    // Cantilever templates add one fixed support at position 0 and leave the far
                    // end unsupported.
                    var model = createEmptySetup(reusable, crossSection);
                    // The force has magnitude -1 and, with beamLength 8, sits at 4.0, the midspan.
                    model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                    model.supports.Add(ModelInitHelper.createFixed(0, units));
                    return model;
                }),
                ("cantilever-with-distributed-load", () => {
                    var model = createEmptySetup(reusable, crossSection);
                    model.supports.Add(ModelInitHelper.createFixed(0, units));
                    // Start and end intensities are both -1 from position 0 to beamLength, so the
                    // load is uniform over the whole beam.
                    model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                    return model;
                }),
                (
                    "fixed-both-ends-with-point-load", () => {
                        var model = createEmptySetup(reusable, crossSection);
                        model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        // Two fixed supports at the two ends. The other two-support templates
                        // follow the same pattern with simple or spring supports in place of fixed
                        // ones.
                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        return model;
                    }
                ),
                (
                    "fixed-both-ends-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        return model;
                    }
                ),
                (
                    "simple-supported-with-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createSimple(0, units));
                        model.supports.Add(ModelInitHelper.createSimple(beamLength, units));
                        model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                        return model;
                    }
                ),
                (
                    "simple-supported-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createSimple(0, units));
                        model.supports.Add(ModelInitHelper.createSimple(beamLength, units));
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        return model;
                    }
                ),
                (
                    "simple-supported-with-moment", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        // This is the only template that applies a moment rather than a force,
                        // again at midspan with value -1.
                        model.pointLoads.Add(ModelInitHelper.createMoment(beamLength / 2, -1, units));
                        model.supports.Add(ModelInitHelper.createSimple(0, units));
                        model.supports.Add(ModelInitHelper.createSimple(beamLength, units));
                        return model;
                    }
                ),
                (
                    "fixed-and-simple-with-point-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createSimple(beamLength, units));
                        model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                        return model;
                    }
                ),
                (
                    "fixed-and-simple-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createSimple(beamLength, units));
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        return model;
                    }
                ),
                (
                    "fixed-and-spring-with-point-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        // Spring supports receive only a position and units here, so any stiffness
                        // comes from what createSpring sets.
                        model.supports.Add(ModelInitHelper.createSpring(beamLength, units));
                        model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                        return model;
                    }
                ),
                (
                    "fixed-and-spring-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createSpring(beamLength, units));
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        return model;
                    }
                ),
                (
                    "simple-and-spring-with-point-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createSimple(0, units));
                        model.supports.Add(ModelInitHelper.createSpring(beamLength, units));
                        model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                        return model;
                    }
                ),
                (
                    "simple-and-spring-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createSimple(0, units));
                        model.supports.Add(ModelInitHelper.createSpring(beamLength, units));
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        return model;
                    }
                ),
                (
                    "spring-both-sides-with-point-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createSpring(0, units));
                        // Both ends sit on springs, so this template is the only one without a
                        // fixed or simple support.
                        model.supports.Add(ModelInitHelper.createSpring(beamLength, units));
                        model.pointLoads.Add(ModelInitHelper.createForce(beamLength / 2, -1, units));
                        return model;
                    }
                ),
                (
                    "spring-both-sides-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.supports.Add(ModelInitHelper.createSpring(0, units));
                        model.supports.Add(ModelInitHelper.createSpring(beamLength, units));
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        return model;
                    }
                ),
                (
                    "fixed-both-ends-gerber-hinge-with-distributed-load", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        // The load runs from beamLength / 5 to beamLength - beamLength / 5, which
                        // is 1.6 to 6.4 for a length of 8, so both end stretches next to the fixed
                        // supports stay unloaded.
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(beamLength / 5, -1, beamLength - (beamLength / 5), -1, units));
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        // The hinge is created through the generic createSupport with the type
                        // string "gerber" at midspan (4.0), between two fixed ends, and is the
                        // only support made this way.
                        model.supports.Add(ModelInitHelper.createSupport("gerber", beamLength / 2, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        return model;
                    }
                ),
                (
                    "two-spans", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        // The multi-span templates space fixed supports evenly over a full-length
                        // uniform load. Here the support at beamLength / 2 makes two spans of 4.0.
                        model.supports.Add(ModelInitHelper.createFixed(beamLength / 2, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        return model;
                    }
                ),
                (
                    "three-spans", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength / 3, units));
                        // beamLength is a double and the multiplication runs first, so this is
                        // 16.0 / 3 ≈ 5.333. There is no integer 2 / 3 that would truncate to 0.
                        model.supports.Add(ModelInitHelper.createFixed(beamLength * 2/ 3, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        return model;
                    }
                ),
                (
                    "four-spans", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength / 4, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength / 2, units));
                        // Supports at 0, 2, 4, 6 and 8 for a length of 8 give four spans of 2.0
                        // each.
                        model.supports.Add(ModelInitHelper.createFixed((beamLength * 3) / 4, units));

                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        return model;
                    }
                ),
                (
                    "five-spans", () =>
                    {
                        var model = createEmptySetup(reusable, crossSection);
                        model.distributedLoads.Add(ModelInitHelper.createDistributed(0, -1, beamLength, -1, units));
                        model.supports.Add(ModelInitHelper.createFixed(0, units));
                        model.supports.Add(ModelInitHelper.createFixed(beamLength / 5, units));
                        model.supports.Add(ModelInitHelper.createFixed((beamLength * 2) / 5, units));
                        model.supports.Add(ModelInitHelper.createFixed((beamLength * 3) / 5, units));
                        // Together these give supports at 0, 1.6, 3.2, 4.8, 6.4 and 8, which are
                        // five spans of 1.6.
                        model.supports.Add(ModelInitHelper.createFixed((beamLength * 4) / 5, units));

                        model.supports.Add(ModelInitHelper.createFixed(beamLength, units));
                        return model;
                    }
                )
        };
        }

        public static BeamAnalysisModel createRandomTemplate(bool reusable, bool crosssection)
        {
            (string, Func<BeamAnalysisModel>)[] templates = createTemplates(reusable, crosssection);
            // Random.Next excludes its upper bound, so the index ranges from 1 to templates.Length
            // - 1 and the "empty" entry at index 0 is never chosen. With the 21 entries above,
            // indices 1 to 20 are possible. Only the picked factory runs.
            var index = new Random().Next(1, templates.Length);
            var result = templates[index];
            return result.Item2();
        }

        public static BeamAnalysisModel createTemplateByName(string name, bool reusable, bool crosssection)
        {
            var templates = createTemplates(reusable, crosssection);
            // Names are compared with exact, case-sensitive string equality, and all names in the
            // table are distinct, so at most one entry matches.
            var maybeTemplate = templates.filter(a => name == a.Item1).first();
            if (!maybeTemplate.HasValue)
            {
                // An unknown name returns null rather than a default model, so callers must handle
                // a missing template.
                return null;
            }
            var result = maybeTemplate.Value;
            return result.Item2();
        }
    }
}
