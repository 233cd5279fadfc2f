/*
 * Checks section properties, library lookups, material strengths and section serialization against
 * hand-worked numbers. Dimensions are given in inches, and expected values are converted with
 * internalUnits before assertClose compares them within a relative tolerance. The library and
 * material tests load the shipped data files after TestPlatform.start, through the same services
 * the screens use.
 */
using System;
using System.Linq;
using beamer.crosssection;
using beamer.db;
using beamer.material;
using beamer.model.crosssection;
using beamer.model.material;
using ixsavo.calculation.properties;
using ixsavo.crosssection.serialization;
using ixsavo.material;
using ixsavo.model.design;
using ixtaro.numerics;
using jalrofen.core.droid.app;
using jalrofen.system;
using jalrofen.util;
using jalrofen.util.collections;
using Xunit;

namespace Deflection.Tests;

public class SectionsMaterialsTests
{
    /// <summary>
    /// Turns a number in the given unit into the default unit, so that expected figures match the
    /// units the property results are reported in.
    /// </summary>
    static double internalUnits(double value, unit_info_data units) => value.withUnitsOf(units.key).ValueInDefaultUnits;

    /// <summary>
    /// A doubly symmetric I-section: both flanges take bf and tf, and the web takes tw.
    /// </summary>
    static IBeamCrossSection iBeam(double d, double bf, double tf, double tw) => new IBeamCrossSection
    {
        totalHeight = d * LengthUnits.Inch,
        topSectionLength = bf * LengthUnits.Inch,
        topSectionThickness = tf * LengthUnits.Inch,
        bottomSectionLength = bf * LengthUnits.Inch,
        bottomSectionThickness = tf * LengthUnits.Inch,
        middleSectionThickness = tw * LengthUnits.Inch,
    };

    /// <summary>
    /// The tolerance is relative, so with an expected value of 0 the allowed difference is 0 and
    /// only an exact match passes.
    /// </summary>
    static void assertClose(double expected, double actual, double relative = 1e-6) =>
        Assert.True(Math.Abs(expected - actual) <= relative * Math.Abs(expected), $"expected {expected}, got {actual}");

    [Fact]
    public void IBeamPropertiesFromDimensions()
    {
        // d = 10, bf = 5, tf = 0.5, tw = 0.25 (in), square corners
        var props = new properties_source(null, iBeam(10, 5, 0.5, 0.25), 0);

        // Two flanges of 5 × 0.5 plus a web 10 − 2 × 0.5 = 9 high and 0.25 thick: 5 + 2.25.
        assertClose(internalUnits(2 * 5 * 0.5 + 9 * 0.25, AreaUnits.Inch), props.area);                              // 7.25 in²
        // The full 5 × 10 rectangle less the two voids beside the web, together 4.75 wide and 9
        // high: (5000 − 4.75 × 729) / 12 = 1537.25 / 12.
        assertClose(internalUnits((5 * 1000 - 4.75 * 729) / 12.0, InertiaUnits.Inch), props.inertia_xx);           // 128.10 in⁴
        // The weak axis: two flanges of 0.5 × 5³ / 12 each, plus the web at 9 × 0.25³ / 12.
        assertClose(internalUnits(2 * 0.5 * 125 / 12.0 + 9 * Math.Pow(0.25, 3) / 12, InertiaUnits.Inch), props.inertia_yy);
        // The elastic modulus is Ix over half the depth: 128.10 / 5 ≈ 25.62 in³.
        assertClose(internalUnits((5 * 1000 - 4.75 * 729) / 12.0 / 5, VolumeUnits.Inch), props.elastic_section_modulus_xx);
        // Each flange adds 2.5 in² × 4.75 in twice over, giving 5 × 0.5 × 9.5 = 23.75, and the web
        // adds 0.25 × 9² / 4 = 5.0625.
        assertClose(internalUnits(5 * 0.5 * 9.5 + 0.25 * 81 / 4.0, VolumeUnits.Inch), props.plastic_section_modulus_xx, 1e-4); // 28.81 in³
        assertClose(internalUnits(5, LengthUnits.Inch), props.centroid_y);
        Assert.Equal(ixsavo.model.calculation.symmetry.doubly_symmetric, props.symmetry);
        // An angle of 0 loads the section about x; the 90 below turns it onto its weak axis.
        Assert.True(props.loadedAboutXXAxis);

        // turned on its side it is loaded about its weak axis
        Assert.False(new properties_source(null, iBeam(10, 5, 0.5, 0.25), 90).loadedAboutXXAxis);
    }

    [Fact]
    public void RoundPipePropertiesFromDimensions()
    {
        var pipe = new RoundPipeCrossSection { outerDiameter = 4.5 * LengthUnits.Inch, innerDiameter = 4.058 * LengthUnits.Inch };
        var results = CrossSectionUtils.computePropertiesPrecise(pipe, 0);

        // (20.25 − 16.467) × π / 4 ≈ 2.971 in² and (410.06 − 271.18) × π / 64 ≈ 6.82 in⁴.
        var area = Math.PI / 4 * (Math.Pow(4.5, 2) - Math.Pow(4.058, 2));    // 2.97 in²
        var inertia = Math.PI / 64 * (Math.Pow(4.5, 4) - Math.Pow(4.058, 4)); // 6.82 in⁴
        assertClose(internalUnits(area, AreaUnits.Inch), results.area_props.area, 1e-4);
        assertClose(internalUnits(inertia, InertiaUnits.Inch), results.total.Ix, 1e-4);
        assertClose(internalUnits(inertia, InertiaUnits.Inch), results.total.Iy, 1e-4);

        var props = new properties_source(null, pipe, 0);
        // For a round tube the torsional constant is the polar moment, twice I: about 13.64 in⁴.
        assertClose(internalUnits(2 * inertia, InertiaUnits.Inch), props.torsional_constant_J!.Value, 1e-9);
        // The tube's plastic modulus is (D³ − d³) / 6 = (91.125 − 66.825) / 6 ≈ 4.05 in³.
        assertClose(internalUnits((Math.Pow(4.5, 3) - Math.Pow(4.058, 3)) / 6, VolumeUnits.Inch), props.plastic_section_modulus_xx, 1e-3);
    }

    // A lipped C is singly symmetric about x: its shear centre lies on that axis, so the flexural-torsional constants exist.
    [Fact]
    public void LippedChannelShearCentreLiesOnItsAxisOfSymmetry()
    {
        var lipped = new LippedCChannelCrossSection { totalHeight = 8 * LengthUnits.Inch, thickness = 0.1 * LengthUnits.Inch, flange_width = 2.5 * LengthUnits.Inch, lip_length = 0.75 * LengthUnits.Inch };
        var props = new properties_source(null, lipped, 0);
        // The offset is compared with 0.0 exactly, with no tolerance.
        Assert.Equal(0.0, props.shear_center_y0);
        Assert.NotNull(props.polar_radius_of_gyration);
        // The flexural constant must lie between 0 and 1 inclusive.
        Assert.InRange(props.flexural_constant!.Value, 0.0, 1.0);
    }

    // A tee's Sxc is Ix over the distance from its elastic neutral axis (the centroid) to the flange, not from the plastic one.
    [Fact]
    public void TeeCompressionFlangeModulusIsTakenFromItsCentroid()
    {
        // bf = 6, tf = 0.5, d = 6, tw = 0.25 (in): centroid 1.193 in below the top, Ix = 12.01 in⁴
        var tee = new TBeamCrossSection { totalHeight = 6 * LengthUnits.Inch, topSectionLength = 6 * LengthUnits.Inch, topSectionThickness = 0.5 * LengthUnits.Inch, middleSectionThickness = 0.25 * LengthUnits.Inch };
        var material = new material_model { elasticModulus = 200e9.withUnitsOf(MeasurementType.Pressure) };
        var props = SteelProfile.create(material, null!, tee, 0);
        // A flange of 3 in² at 0.25 and a stem of 5.5 × 0.25 = 1.375 in² at 3.25 put the centroid
        // at (0.75 + 4.469) / 4.375 ≈ 1.193 in below the top. So Sxc = 12.014 / 1.1929 ≈ 10.07
        // in³.
        assertClose(internalUnits(12.014 / 1.1929, VolumeUnits.Inch), props.elastic_section_modulus_Sxc, 1e-3);
    }

    static SectionSearchService loadSectionLibrary()
    {
        // The platform is started before the services read their data files.
        TestPlatform.start();
        var service = new SectionSearchService().wireUp();
        service.loadSync(service.dataServices.DataLoadingService.listDbFilesInDirectory());
        return service;
    }

    [Fact]
    public void SectionTablesLoadAndTypedQueryFindsTheSection()
    {
        var library = loadSectionLibrary();

        // tokens match by containment, so W310X38.7 (W12X26) answers "W8x10" as well; W10X60 does not
        var found = library.rawList("i_beam", "W8x10", new[] { "us", "eu" });
        // The order is checked as well, and W8X10 comes first, so found[0] is the section tested
        // below.
        Assert.Equal(new[] { "W8X10", "W12X26" }, found.map(a => a.designationFPS).toArray());
        var w8x10 = found[0];
        Assert.Equal("W8X10", w8x10.designationFPS);
        // The table's area and Ix, 2.96 in² and 30.8 in⁴, checked to nine places.
        Assert.Equal(2.96, w8x10.Area.expressInUnits(AreaUnits.Inch.key), 9);
        Assert.Equal(30.8, w8x10.Ix.expressInUnits(InertiaUnits.Inch.key), 9);

        // the metric designation finds it too, a database left out hides it
        Assert.Equal(w8x10.designationId, Assert.Single(library.rawList("i_beam", "w200x15", new[] { "us" })).designationId);
        Assert.Empty(library.rawList("i_beam", "W8x10", new[] { "eu" }));

        var ipe200 = library.findByBase64Uuid("Z573lR93SECudie-wz0r3g");
        Assert.Equal("IPE 200", ipe200.designationSI);
        // createModel turns the row into an I-beam model 200 mm deep; its Ix of 1943 cm⁴ is
        // compared in centimetre units.
        var model = Assert.IsType<IBeamCrossSection>(ipe200.createModel());
        Assert.Equal(200, model.totalHeight.expressInUnits(LengthUnits.Millimeter.key), 9);
        Assert.Equal(1943, ipe200.Ix.expressInUnits(InertiaUnits.Centimeter.key), 9);

        // every shape family the library names has rows
        foreach (var type in beamer.model.db.SectionTypes.values)
            Assert.NotEmpty(library.dataServices.SectionInfoDatabaseService.getList(type));
    }

    [Fact]
    public void MaterialsOfARegionAndLookupById()
    {
        MaterialInfoDatabase.init(false);
        var european = MaterialInfoDatabase.list().filter(a => a.country == "eu").toArray();
        Assert.Contains(european, a => a.standardCode == "S355");

        var s355 = MaterialService.maybeGetById("hN77xkLYTSOemgtsdY3gQA")!;
        Assert.Equal("S355", s355.standardCode);
        // its yield strength follows the section's thickest part: 20 mm falls in the 16 to 40 mm row
        var strength = MaterialStrength.determineValues(iBeam(8, 4, 20 / 25.4, 0.3), s355, 0, null);
        // A flange of 20 / 25.4 in is 20 mm, thicker than the 0.3 in (7.62 mm) web, so the flange
        // picks the 16–40 mm row and its 345 MPa.
        Assert.Equal(345, strength.yieldStrength!.Value.resultingValue.expressInUnits(PressureUnits.Mpa.key), 9);

        // the shipped material files: a 2x10 of No. 2 Douglas fir-larch bends at Fb·CF = 900 × 1.1 psi
        TestPlatform.start();
        MaterialService.loadSync();
        var lumber = MaterialService.maybeGetById("1X0iqMAhT4OTV8uBOoBv4Q")!;
        // This record's elastic modulus is 1.6 × 10⁶ psi.
        Assert.Equal(1.6e6, lumber.elasticModulus.expressInUnits(PressureUnits.Psi.key), 6);
        var joist = new RectangularSolidCrossSection { width = 1.5 * LengthUnits.Inch, height = 9.25 * LengthUnits.Inch };
        var joistStrength = MaterialStrength.determineValues(joist, lumber, 0, null);
        var fiber = joistStrength.fiberStrength!.Value.effectivePositiveExtremeFiberStrength!.Value;
        Assert.Equal(990, fiber.Item1.expressInUnits(PressureUnits.Psi.key), 6);
        Assert.True(fiber.Item2);
        // The transform carries the adjusted 990 psi into the design's bending strength and keeps
        // the source record's id as its reference.
        var design = ixsavo.dao.MaterialTransform.create(lumber, joistStrength, new jalrofen.config.LightweightUserUnitsFacade(), true);
        Assert.Equal(990, design.bendingStrength!.Value.expressInUnits(PressureUnits.Psi.key), 6);
        Assert.Equal("1X0iqMAhT4OTV8uBOoBv4Q", design.reference!.Value.id);

        // An unknown id gives null rather than an exception.
        Assert.Null(MaterialService.maybeGetById("no-such-material"));
    }

    [Fact]
    public void SectionSerializesAndReadsBack()
    {
        // Two shapes with different render hints, each sent through the persisted model, JSON and
        // back.
        foreach (CrossSectionModel model in new CrossSectionModel[] {
            iBeam(10, 5, 0.5, 0.25),
            new RoundPipeCrossSection { outerDiameter = 4.5 * LengthUnits.Inch, innerDiameter = 4.058 * LengthUnits.Inch },
        })
        {
            var json = JsonUtils.serialize(CrossSectionSerialization.serialize(model));
            var read = CrossSectionSerialization.deserialize(JsonUtils.deserialize<PersistedCrossSectionModel>(json));

            Assert.Equal(model.renderHint, read.renderHint);
            // Serializers are created from each model's render hint and given the model.
            // readValues yields (name, value) pairs that are compared position by position.
            var original = CrossSectionSerializer.create(model.renderHint);
            original.setModel(model);
            var readBack = CrossSectionSerializer.create(read.renderHint);
            readBack.setModel(read);
            readBack.readValues().Zip(original.readValues(), (a, b) => (a, b)).forEach(pair =>
            {
                Assert.Equal(pair.b.Item1, pair.a.Item1);
                // Names must match exactly, and values must agree to a relative 1e-9 in default
                // units.
                assertClose(pair.b.Item2.ValueInDefaultUnits, pair.a.Item2.ValueInDefaultUnits, 1e-9);
            });
        }
    }
}
