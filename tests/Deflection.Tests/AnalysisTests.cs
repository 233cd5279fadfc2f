/*
 * Checks the beam solver, load combinations, AISC 360 steel checks, limit ratios, diagram
 * sampling, shipped section data and design storage against hand-computed values. The beam cases
 * go through solveBeam, which builds a setup model, runs DesignCalculation.computeReactions and
 * flattens the combined span equations. The helper at then finds the span that holds x and
 * evaluates one chosen coefficient set there. support, force and uniform build input models with
 * values in default SI units. Tests that reach the app's stores or clients call TestPlatform.start
 * or startApp first; the pure-calculation tests need no start.
 */
using System;
using System.Linq;
using frame.model.solver;
using ixsavo.equations;
using ixsavo.model.equations;
using ixsavo.model.solver;
using ixsavo.solver;
using ixtaro.frame.model;
using ixtaro.frame.solver;
using ixtaro.numerics;
using limitstate;
using limitstate.eurocode;
using ixsavo.limitchecks;
using ixsavo.model.calculation;
using ixsavo.calculation;
using ixsavo.model.design;
using ixsavo.model.design.loads;
using ixsavo.model.limits;
using ixsavo.model.plots;
using ixsavo.plots;
using ixsavo.steelaisc.compression;
using ixsavo.steelaisc.flexure;
using ixsavo.steelaisc.slenderness;
using Xunit;

namespace Deflection.Tests;

public class AnalysisTests
{
    const double E = 200e9;      // Pa
    const double I = 8.0e-6;     // m^4
    const double A = 5.0e-3;     // m^2
    /// <summary>
    /// EI = 200e9 · 8e-6 = 1.6e6 N·m², the flexural rigidity that every closed-form deflection
    /// below divides by.
    /// </summary>
    const double EI = E * I;

    /// <summary>
    /// A beam solved as the app solves a design (DesignCalculation.computeReactions: BeamSolverModelAdapter, then
    /// BeamColumnToFrameAdapter over the frame solver), with its span equations combined as the results read them.
    /// </summary>
    static ((string, int, double, column_beam_node_results results)[] reactions, EquationPartition[] equations) solveBeam(double length, ConstraintModel[] supports, LoadModel[] pointLoads, LoadModelEx[] distributedLoads)
    {
        var setup = new minimal_beam_setup_model
        {
            beamLength = length.withUnitsOf(MeasurementType.Length),
            material = new material_model { elasticModulus = E.withUnitsOf(MeasurementType.Pressure) },
            crossSection = new geometry_model { momentOfInertia = I.withUnitsOf(MeasurementType.Inertia), area = A.withUnitsOf(MeasurementType.Area) },
            supports = supports, pointLoads = pointLoads, distributedLoads = distributedLoads
        };
        // The result is nullable, so NotNull is asserted before solved.Value is read.
        var solved = DesignCalculation.computeReactions(setup);
        Assert.NotNull(solved);
        var output = solved.Value.solverOutput;
        Assert.False(output.solverFailure);
        // Partitions are flattened so that at can search them by span bounds; reactions keep the
        // solver's order, which the tests index in the order the supports were given.
        return (output.supportReactionsV2, EquationPartitions.partitionAndCombineEquations(output.subProblems).SelectMany(a => a.Item2).ToArray());
    }

    static NumericValue at(EquationPartition[] equations, double x, Func<coefficient_equations, NumericVector?> pick)
    {
        // Takes the first partition whose closed interval holds x, so at a shared boundary such as
        // x = L over a middle support the left span answers; First throws if x lies outside every
        // span.
        var partition = equations.First(p => p.left.value <= x && x <= p.right.value);
        return CoefficientEquationsUtils.evaluateAt(pick(partition.aggregate), x.approx());
    }

    /// <summary>
    /// The id joins type and position, e.g. "pin0", so two supports get distinct ids whenever their
    /// type or position differs.
    /// </summary>
    static ConstraintModel support(string type, double location) => new ConstraintModel { id = type + location, type = type, position = location.withUnitsOf(MeasurementType.Length) };

    /// <summary>
    /// Every point load made here carries the same id "P".
    /// </summary>
    static LoadModel force(double position, double value) => new LoadModel { id = "P", type = "force", position = position.withUnitsOf(MeasurementType.Length), magnitude = value.withUnitsOf(MeasurementType.Force) };

    /// <summary>
    /// Equal magnitudes at both ends make the load uniform over [a, b].
    /// </summary>
    static LoadModelEx uniform(double a, double b, double w) => new LoadModelEx { id = "w", type = "distributed", position1 = a.withUnitsOf(MeasurementType.Length), position2 = b.withUnitsOf(MeasurementType.Length), magnitude1 = w.withUnitsOf(MeasurementType.ForceDensity), magnitude2 = w.withUnitsOf(MeasurementType.ForceDensity) };

    [Fact]
    public void SimplySupportedBeamWithPointLoadMatchesPL3Over48EI()
    {
        double L = 6, P = 10e3;
        var (reactions, equations) = solveBeam(L, new[] { support("pin", 0), support("horizontal_roller", L) }, new[] { force(L / 2, P) }, new LoadModelEx[0]);

        // PL³/48EI = 10e3 · 216 / 7.68e7 = 0.028125 m at midspan; Math.Abs leaves the sign of the
        // deflection unchecked.
        Assert.Equal(P * L * L * L / (48 * EI), Math.Abs(at(equations, L / 2, e => e.deltaCoefficients).value), 9);
        // PL/4 = 10e3 · 6 / 4 = 15000 N·m under the load.
        Assert.Equal(P * L / 4, Math.Abs(at(equations, L / 2, e => e.momentCoefficients).value), 6);
        // Only the pin at x = 0 is checked; its fy is expected with the sign opposite to P.
        Assert.Equal(-P / 2, reactions[0].results.fy.value, 6);
    }

    [Fact]
    public void CantileverWithDistributedLoadMatchesWL4Over8EI()
    {
        double L = 3, w = 2e3;
        var (reactions, equations) = solveBeam(L, new[] { support("fixed", 0) }, new LoadModel[0], new[] { uniform(0, L, w) });

        // wL⁴/8EI = 2000 · 81 / 12.8e6 = 0.01265625 m at the free end.
        Assert.Equal(w * Math.Pow(L, 4) / (8 * EI), Math.Abs(at(equations, L, e => e.deltaCoefficients).value), 9);
        // The fixed-end moment wL²/2 = 9000 N·m is read both from the moment equations here and
        // from the reaction's mz below.
        Assert.Equal(w * L * L / 2, Math.Abs(at(equations, 0, e => e.momentCoefficients).value), 6);
        Assert.Equal(w * L * L / 2, Math.Abs(reactions[0].results.mz.value), 6);
    }

    [Fact]
    public void TheDiagramsEndOfACantileverOnASoftSpringReadsWL4Over8EI()
    {
        // Unlike solveBeam, this path goes through DesignCalculation.evaluate and the plot
        // readout, with the app started first.
        TestPlatform.startApp();
        double L = 8, w = 1;
        var spring = support("spring", L);
        // A 1 N/m spring at the free end barely acts: the tip moves about 3.2e-4 m, the spring
        // pushes back about 3.2e-4 N against an 8 N total load, shifting the tip by some 3e-8 m,
        // below the 7 decimals checked, so plain cantilever values are expected.
        spring.springConstantY = 1.0.withUnitsOf(MeasurementType.ForceDensity);
        var setup = new minimal_beam_setup_model
        {
            beamLength = L.withUnitsOf(MeasurementType.Length),
            material = new material_model { elasticModulus = E.withUnitsOf(MeasurementType.Pressure) },
            crossSection = new geometry_model { momentOfInertia = I.withUnitsOf(MeasurementType.Inertia), area = A.withUnitsOf(MeasurementType.Area) },
            limits = new limits_model(),
            supports = new[] { support("fixed", 0), spring }, pointLoads = new LoadModel[0], distributedLoads = new[] { uniform(0, L, -w) }
        };
        var results = DesignCalculation.evaluate(setup, null, false, false, null).Item1;
        // the value the diagram's readout gives at x = L
        var end = Plots.computeShearMomentDeflection(NumericVector.approx(L), results.equations!, null).Item1;

        // -1 · 4096 / 12.8e6 = -3.2e-4 m, negative because the load is given as -w.
        Assert.Equal(-w * Math.Pow(L, 4) / (8 * EI), end.Deltas[0].value, 7);
        // -wL³/6EI = -512 / 9.6e6 ≈ -5.33e-5 rad at the tip.
        Assert.Equal(-w * Math.Pow(L, 3) / (6 * EI), end.Thetas[0].value, 7);
        // The summary's right-end displacement must match the diagram readout to 12 decimals.
        Assert.Equal(end.Deltas[0].value, results.resultsSummary!.Value.rightDisplacementValue, 12);
    }

    [Fact]
    public void ContinuousBeamOverThreeSupportsGivesThreeEighthsTenEighthsThreeEighths()
    {
        double L = 4, w = 5e3;
        var (reactions, equations) = solveBeam(2 * L, new[] { support("pin", 0), support("horizontal_roller", L), support("horizontal_roller", 2 * L) }, new LoadModel[0], new[] { uniform(0, 2 * L, w) });

        // Negated so that the reactions come out positive, as the expected list is written.
        var fy = reactions.Select(r => -r.results.fy.value).ToArray();
        // With wL = 20 kN the reactions are 7.5, 25 and 7.5 kN, summing to the 40 kN carried by
        // the 8 m beam.
        Assert.Equal(new[] { 3.0 / 8 * w * L, 10.0 / 8 * w * L, 3.0 / 8 * w * L }, fy, (x, y) => Math.Abs(x - y) < 1e-6);
        // hogging moment over the middle support: wL²/8
        Assert.Equal(w * L * L / 8, Math.Abs(at(equations, L, e => e.momentCoefficients).value), 6);
    }

    [Fact]
    public void EurocodeFundamentalCombinationOfDeadAndLiveLoad()
    {
        var groups = new[]
        {
            new load_group { loadId = "G", category = ActionCategory.structural_self_weight },
            new load_group { loadId = "Q", category = ActionCategory.category_a }
        };
        var combinations = LoadCombinationsGenerator.generateDesignSituations(groups, new ActionCombinationFactorsTable(), new ActionDesignValuesUlsTable(), new int[0]);

        // Only ULS combinations listing both groups qualify; the first one found is the one whose
        // factors are checked.
        var uls = combinations.Where(c => c.limitStateType == LimitStateType.uls && c.loadCaseTerms.Length == 2).ToArray();
        Assert.NotEmpty(uls);
        // Maps each group to gamma·psi; ToDictionary throws if a combination lists the same group
        // twice.
        var terms = uls[0].loadCaseTerms.ToDictionary(t => t.loadGroup.loadId, t => t.gamma * t.psi);
        // An expected 1.5 on Q means psi = 1 on it, i.e. Q is the leading variable action in this
        // combination.
        Assert.Equal(1.35, terms["G"], 9);
        Assert.Equal(1.5, terms["Q"], 9);
    }

    // Steel checks of AISC 360 that need no section model: column buckling (E3), Table B4.1b limits
    // with flange (F6) and round-HSS wall (F8) local buckling.

    [Fact]
    public void ColumnBucklingStressIsInelasticThenElasticPastFyOverFeOf225()
    {
        const double Fy = 345e6;
        // Fe scales with the inverse square of the slenderness, so doubling it from 100 to 200
        // multiplies Fy/Fe by four, from 1.75 to 6.99, moving past 2.25 onto the elastic branch.
        Assert.Equal(166.003, E3.F_cr(Fy, E, 100) / 1e6, 3);   // Fy/Fe = 1.75: 0.658^(Fy/Fe)·Fy
        Assert.Equal(43.278, E3.F_cr(Fy, E, 200) / 1e6, 3);    // Fy/Fe = 6.99: 0.877·Fe
    }

    [Fact]
    public void FlangeLocalBucklingFollowsCompactNoncompactSlenderLimits()
    {
        const double Fy = 345e6, Zy = 1.5e-4, Sy = 1.0e-4;
        // With E/Fy ≈ 579.7, λp ≈ 9.15 and λr ≈ 24.08, so b/t of 8, 16 and 30 land one in each
        // class.
        table_b4_1b_result flange(double b_over_t) => new() { lambda = b_over_t, lambda_p = 0.38 * Math.Sqrt(E / Fy), lambda_r = 1.0 * Math.Sqrt(E / Fy) };

        Assert.Equal(flexure_limiting_ratio.compact, flange(8).ratio);
        // A compact flange gives null: no flange local buckling strength applies.
        Assert.Null(F6.flangeLocalBuckling(E, Fy, Zy, Sy, 8, 1, flange(8)));
        Assert.Equal(flexure_limiting_ratio.noncompact, flange(16).ratio);
        // Noncompact: Mp − (Mp − 0.7FySy)(16 − 9.15)/(24.08 − 9.15) = 51750 − 27600 · 0.459 ≈
        // 39084 N·m.
        Assert.Equal(39083.8, F6.flangeLocalBuckling(E, Fy, Zy, Sy, 16, 1, flange(16))!.Value, 1);
        Assert.Equal(flexure_limiting_ratio.slender, flange(30).ratio);
        // Slender: 0.69E/30² ≈ 153.3 MPa times Sy = 1e-4 m³ gives 15333.3 N·m.
        Assert.Equal(15333.3, F6.flangeLocalBuckling(E, Fy, Zy, Sy, 30, 1, flange(30))!.Value, 1);
        // FyZy = 51750 N·m stays below 1.6FySy = 55200 N·m, so the cap does not bind.
        Assert.Equal(51750, F6.yielding_Mp(Fy, Zy, Sy), 6);

        // round HSS, D/t = 100 between λp = 0.07E/Fy and λr = 0.31E/Fy: (0.021E/(D/t) + Fy)·S
        var wall = new table_b4_1b_result { lambda = 100, lambda_p = 0.07 * E / Fy, lambda_r = 0.31 * E / Fy };
        // λp ≈ 40.6 and λr ≈ 179.7 put D/t = 100 in the noncompact range: (42 + 345) MPa × 1e-5 m³
        // = 3870 N·m.
        Assert.Equal(387e6 * 1e-5, F8.localBuckling(wall.ratio, Fy, E, 1e-5, 0.3, 0.003)!.Value, 3);
    }

    // The nominal moments that AISC 360 caps at Mp, and the axis and element each check takes.

    [Fact]
    public void RectangularBarLateralTorsionalBucklingIsCappedAtMp()
    {
        // For a solid rectangle Zx = td²/4 = 1.5Sx, so Mp = 1.5FySx is the expected result of both
        // calls.
        const double Fy = 345e6, d = 0.1, t = 0.02, Sx = t * d * d / 6;
        // The sixth argument makes Lb·d/t² equal 0.1E/Fy here and 2.0E/Fy on the next line, one on
        // each side of 1.9E/Fy; both uncapped strengths exceed Mp, so each call returns the cap.
        Assert.Equal(1.5 * Fy * Sx, F11.lateralTorsionalBuckling(E, Fy, Sx, d, t, 0.1 * E / Fy * t * t / d, true, false, 2.0)!.Value, 6);   // F11-3 ≤ Mp
        Assert.Equal(1.5 * Fy * Sx, F11.lateralTorsionalBuckling(E, Fy, Sx, d, t, 2.0 * E / Fy * t * t / d, true, false, 3.0)!.Value, 6);   // F11-4 ≤ Mp
    }

    [Fact]
    public void TeeWithItsStemInTensionYieldsAtFyZx()
    {
        const double Fy = 345e6;
        var tee = new section_properties { type = "t_beam", symmetry = symmetry.singly_symmetric, loadedAboutMajorAxis = true, hasPositiveBending = true,
            elastic_modulus_E = E, yield_stress_Fy = Fy, elastic_section_modulus_Sx = 1.0e-4, elastic_section_modulus_Sxc = 3.0e-4,
            plastic_modulus_Zx = 1.4e-4, plastic_modulus_Zy = 0.6e-4, torsional_constant_J = 5e-7, inertia_Iy = 1e-5, radius_of_gyration_r_yy = 0.04,
            b = 0.1, full_flange_width_bf = 0.2, flange_thickness_tf = 0.015, depth = 0.2, h = 0.2, web_thickness_t_w = 0.01 };
        // Sx = 1e-4 m³ gives My = 34.5 kN·m and 1.6My = 55.2 kN·m, above FyZx = 48.3 kN·m, so the
        // yielding strength comes out uncapped.
        var Mn = ixsavo.steelaisc.Flexure.nominalFlexuralStrength_Mn(tee, 0.1, F9.LTB(tee)!);
        Assert.Equal(Fy * 1.4e-4, Mn.yielding!.value!.Value, 6);   // F9-1: Fy Zx ≤ 1.6 My
    }

    [Fact]
    public void AnIBeamWithASlenderWebIsSlenderInCompressionAndLosesWebArea()
    {
        const double Fy = 345e6;
        var p = new section_properties { type = "i_beam", elastic_modulus_E = E, yield_stress_Fy = Fy, b = 0.1, full_flange_width_bf = 0.2,
            flange_thickness_tf = 0.012, h = 0.4, web_thickness_t_w = 0.005, gross_area = 2 * 0.2 * 0.012 + 0.4 * 0.005 };
        Assert.Equal(slenderness.slender, CompressionSlenderness.evaluate(p));   // h/tw = 80 > 1.49√(E/Fy) = 35.9
        // λr ≈ 35.87 and c2 ≈ 1.308 from c1 = 0.18, so r ≈ 1.308 · 35.87 / 80 ≈ 0.586.
        double lr = 1.49 * Math.Sqrt(E / Fy), c1 = 0.18, c2 = (1 - Math.Sqrt(1 - 4 * c1)) / (2 * c1), r = c2 * lr / 80;   // √(Fel/Fy)
        // The lost fraction 1 − (1 − 0.18 · 0.586) · 0.586 ≈ 0.475 of the 0.4 × 0.005 m web leaves
        // Ae ≈ 0.0068 − 0.00095 ≈ 0.00585 m².
        Assert.Equal(p.gross_area - 0.4 * (1 - (1 - c1 * r) * r) * 0.005, E7.Ae(p, Fy)!.Value, 9);   // E7-3 with Fcr = Fy
    }

    // Load checks: the greatest demand along the beam over the allowed force.

    [Fact]
    public void LoadRatiosTakeTheGreatestDemandOverTheAllowedForce()
    {
        // Forces feeds the shear check and ForcesX the axial checks.
        var resultants = new shear_moment_deflection_plots
        {
            Forces = NumericVector.approx(10, -60, 30),
            ForcesX = NumericVector.approx(-20, 50, 0)
        };
        var limits = new limit_plot_vectors
        {
            shearLimit = new shear_limit { allowed = 100 },
            tensionLimit = new tension_limit { allowed = 40 },
            compressionLimit = new compression_limit { allowed = 100 }
        };
        var flags = new solver_output_flags { displayShear = true, displayTensile = true };

        // No spans are given; the flags switch on the shear and tensile displays.
        var ratios = LimitChecks.limitRatios(resultants, new span_description[0], flags, limits);

        // The greatest absolute shear is |-60| = 60, and 60 / 100 = 0.6.
        Assert.Equal(60, ratios.shear!.Value.maxAbsolute.value, 9);
        Assert.Equal(0.6, ratios.shear.Value.ratio!.Value.value, 9);
        // Tension takes -20 against 40 and compression takes +50 against 100, both 0.5, so the
        // test fixes negative axial force as tension.
        Assert.Equal(0.5, ratios.tensile!.Value.ratio!.Value.value, 9);
        Assert.Equal(0.5, ratios.compressive!.Value.ratio!.Value.value, 9);
        // No deflection limit is set, so no deflection ratio is produced.
        Assert.Null(ratios.deflection);
    }

    [Fact]
    public void DiagramSamplingHitsEverySpanBoundary()
    {
        var spans = new[] { new equation_source { left = 0, right = 1.3 }, new equation_source { left = 1.3, right = 4 } };
        var x = PlotSegments.generateXVectorForDiagrams(spans, 50);

        Assert.Equal(50, x.Length);
        Assert.Equal(0, x.First);
        Assert.Equal(4, x.Last, 12);
        // 1.3 must appear exactly, since Contains compares doubles for equality, while the last
        // point is held only to 12 decimals.
        Assert.Contains(1.3, Enumerable.Range(0, x.Length).Select(i => x[i]));
    }

    [Fact]
    public void TheStartsClientCallsLoadTheShippedSectionsAndMaterials()
    {
        TestPlatform.start();

        ixsavo.view.client.CrossSectionApi.initMaterialDb(false);
        // Counted after initMaterialDb but before loadSync, so the later comparison shows that
        // loading added materials.
        var builtIn = beamer.material.MaterialInfoDatabase.data.Length;
        ixsavo.view.client.CrossSectionApi.loadSync();
        ixsavo.view.client.MaterialApi.loadSync();

        // The section is found by its base64 uuid and must be the W8X10 shape.
        Assert.Equal("W8X10", ixsavo.view.client.CrossSectionApi.findByBase64Uuid("TGlB67rTTgyu0dMNIJ_wlw").designationFPS);
        Assert.True(beamer.material.MaterialInfoDatabase.data.Length > builtIn);
        Assert.Contains(beamer.material.MaterialInfoDatabase.data, m => m.country == "us" && m.standardCode == "A36");
    }

    [Fact]
    public void ADesignSavedToTheDesignStoreIsReadBackUnchanged()
    {
        TestPlatform.start();
        // A new persistence service is set as current before any store call is made.
        jalrofen.apps.persistence.PersistenceServiceInstance.current = new jalrofen.apps.persistence.AppPersistenceService();
        var user = new jalrofen.app.user_context { installIdBase64 = "analysis-tests" };

        // The brace in the title must survive the JSON round trip.
        var design = new BeamAnalysisFile { version = "6.1", id = jalrofen.util.UuidService.randomBase64Uuid(), title = "Lintel } over door", beamLength = 4.0.withUnitsOf(MeasurementType.Length), limits = new limits_model { deflectionLimitDenominator = 360 } };
        design.supports.Add(support("pin", 0));
        design.pointLoads.Add(force(2, -5e3));
        // commit returns the design that is then saved; its revision is compared after reading
        // back.
        design = jalrofen.apps.persistence.PersistedModelUtils.commit(design);
        ixsavo.dao.BeamDesignStore.save("beam-analysis", design, user);

        var (loaded, section) = ixsavo.dao.BeamDesignLoad.maybeLoadBeamAndSection(("beam-analysis", design.id), null, user)!.Value;
        Assert.Null(section);
        // Equal JSON means every serialized member came back; the revision is checked on its own
        // as well.
        Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(design), Newtonsoft.Json.JsonConvert.SerializeObject(loaded));
        Assert.Equal(design.revision, loaded.revision);
        // The point load must still read -5000 N in default units.
        Assert.Equal(-5e3, loaded.pointLoads.Single().magnitude.ValueInDefaultUnits);
    }
    // AISC 360 checks of a library W-shape, and design files through the clients the screens call.

    [Fact]
    public void W8x10InA36UnderUniformLoadHasTheFlexureRatioOfF2Yielding()
    {
        TestPlatform.start();
        ixsavo.view.client.CrossSectionApi.initMaterialDb(false);
        ixsavo.view.client.CrossSectionApi.loadSync();
        var shape = ixsavo.view.client.CrossSectionApi.findByBase64Uuid("TGlB67rTTgyu0dMNIJ_wlw")!;
        var A36 = beamer.material.MaterialInfoDatabase.A36;
        const double L = 4.0, w = 5e3;   // m, N/m
        // Material strengths are determined for this shape over the span from 0 to L.
        var material = ixsavo.dao.MaterialTransform.create(A36, ixsavo.material.MaterialStrength.determineValues(shape.createModel(), A36, 0, L), jalrofen.config.LightweightUserUnitsFacade._default);

        const int n = 101;
        // 101 samples of wx(L − x)/2; i = 50 falls at x = 2 m, where the curve peaks at wL²/8 = 10
        // kN·m.
        var moments = NumericVector.approx(Enumerable.Range(0, n).Select(i => { var x = L * i / (n - 1); return w * x * (L - x) / 2; }).ToArray());
        var profile = ixsavo.calculation.properties.SteelProfile.create(material, shape, shape.createModel(), 0, moments);
        var spans = new[] { new span_description { left = 0.0.approx(), right = L.approx(), spanLength = L.approx(), dataPointCount = n } };
        var flexure = ixsavo.model.limitplots.FlexureLimit.preCalc(profile, new limits_model(), spans);
        var limit = ixsavo.model.limitplots.FlexureLimit.maybeLimits(profile, spans, flexure);
        var ratios = LimitChecks.limitRatios(new shear_moment_deflection_plots { Moments = moments }, spans, new solver_output_flags { displayMoment = true }, new limit_plot_vectors { flexureLimit = limit });

        // F2: Lb = Lp (no bracing given), so Mn = Mp = Fy Zx = 36 ksi x 8.87 in^3; ASD allowed Mn / 1.67; demand wL^2/8.
        var Mp = 36 * 6.894757e6 * 8.87 * Math.Pow(0.0254, 3);
        // The allowed yielding value times 1.67 must recover Mp to within 0.5 %.
        Assert.Equal(Mp, (double)ratios.flexure!.Value.allowedBreakdown!.yielding!.value! * 1.67, Mp * 0.005);
        // Demand over allowed: 10 / (36.08 / 1.67) ≈ 0.463.
        Assert.Equal(w * L * L / 8 / (Mp / 1.67), ratios.flexure.Value.ratio!.Value.value, 3);
    }

    [Fact]
    public void ADesignFileCreatedThroughTheClientsIsSavedReadBackAndCopied()
    {
        TestPlatform.startApp();
        jalrofen.apps.persistence.PersistenceServiceInstance.current = new jalrofen.apps.persistence.AppPersistenceService();
        var user = new jalrofen.app.user_context { installIdBase64 = "design-file-tests" };

        // A blank design is created and saved as a new file for this user.
        var design = ixsavo.view.client.DesignFileClient.saveNewBeamAnalyisisFile(ixsavo.view.client.DesignFileClient.createBlankDesign(), user);
        var (loaded, section) = ixsavo.view.client.DesignFileLoadClient.maybeLoadBeamAndSection(user, ("beam-analysis", design.id), null)!.Value;

        Assert.Null(section);
        Assert.Equal(Newtonsoft.Json.JsonConvert.SerializeObject(design), Newtonsoft.Json.JsonConvert.SerializeObject(loaded));
        // The blank design's section reference is expected to be IPE 200.
        Assert.Equal("IPE 200", loaded.crossSection.reference!.Value.designationSI);
        // The saved file must also appear in the user's list of all designs.
        Assert.Contains(ixsavo.view.client.DesignFileLoadClient.maybeLoadAllDesigns(user), a => a.Item1 == design.id);

        var copy = ixsavo.view.client.DesignFileClient.copyFile(design.id, user).Item1;
        Assert.NotEqual(design.id, copy.id);
        // The copy gets a new id but keeps the beam length.
        Assert.Equal(loaded.beamLength!.Value.value, ixsavo.view.client.DesignFileLoadClient.maybeLoadBeamDesign(user, ("beam-analysis", copy.id))!.beamLength!.Value.value);
    }
}
