/*
 * Defines the built-in Australian steel records that MaterialInfoDatabase.init adds to its table.
 * All share one elastic modulus, shear modulus and density and differ in standard code, yield
 * strength and ultimate tensile strength. The C-prefixed grades give a single yield strength,
 * while the plain numeric grades give a yield table keyed by the statically imported sections and
 * bars selectors.
 */
using beamer.model.material;
using ixtaro.numerics;
using ixtaro.strings;
using static beamer.model.material.ShapeSelector;

namespace beamer.material.data;

/// <summary>
/// Holds data only; the records reach lookups solely through the array that
/// MaterialInfoDatabase.init builds.
/// </summary>
internal static class AUSteels
{
    /// <summary>
    /// Ids must differ from every other record in the database, since lookups by id use
    /// SingleOrDefault. In each yieldStrengths table the rows for one selector are listed by rising
    /// thickness with equal or falling strength. For grade 400, sections go from 17 mm at 400 MPa
    /// to 100 mm at 380 MPa, and bars go from 50 mm at 400 MPa down to 400 mm at 360 MPa. The
    /// record with standard 250 is the one the au row of the default table asks for.
    /// </summary>
    public static material_db_record[] list =
    {
        new()
        {
            // Every record pairs 200 GPa elasticity with 77.2 GPa shear modulus. By G = E / (2(1 +
            // ν)) this gives a Poisson's ratio of 200 / (2 × 77.2) − 1 ≈ 0.295, with density 7850
            // kg/m³. Ultimate strength always exceeds the highest yield value, as here 500 MPa
            // over 450 MPa. Multiplying each plain number by a unit constant expresses it in the
            // numerics library's own units.
            id = "WLegm10HROmQ0ncSdmQWYg",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "C450",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrength = 450.0 * PressureUnits.Mpa,
            ultimateStrengthTension = 500.0 * PressureUnits.Mpa
        },
        new()
        {
            id = "xM1xz0jqSqeyPdxnZ7-iPg",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "C350",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrength = 350.0 * PressureUnits.Mpa,
            ultimateStrengthTension = 430.0 * PressureUnits.Mpa
        },
        new()
        {
            id = "U2CeIyVARLWQw-oAdBF-iA",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "C250",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrength = 250.0 * PressureUnits.Mpa,
            ultimateStrengthTension = 320.0 * PressureUnits.Mpa
        },
        new()
        {
            id = "quuaN4VFSGqxpPcQpch8FQ",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "400",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrengths = new[] {
                (sections, 17.0 * LengthUnits.Millimeter, 400.0 * PressureUnits.Mpa),
                (sections, 100.0 * LengthUnits.Millimeter, 380.0 * PressureUnits.Mpa),
                (bars, 50.0 * LengthUnits.Millimeter, 400.0 * PressureUnits.Mpa),
                (bars, 100.0 * LengthUnits.Millimeter, 380.0 * PressureUnits.Mpa),
                (bars, 400.0 * LengthUnits.Millimeter, 360.0 * PressureUnits.Mpa),
            },
            ultimateStrengthTension = 520.0 * PressureUnits.Mpa,
        },
        new()
        {
            id = "RJ3ysaqCTk2UvQLdysV8aQ",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "350",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrengths = new[] {
                (sections, 11.0 * LengthUnits.Millimeter, 360.0 * PressureUnits.Mpa),
                (sections, 40.0 * LengthUnits.Millimeter, 340.0 * PressureUnits.Mpa),
                (sections, 100.0 * LengthUnits.Millimeter, 330.0 * PressureUnits.Mpa),
                (bars, 50.0 * LengthUnits.Millimeter, 340.0 * PressureUnits.Mpa),
                (bars, 100.0 * LengthUnits.Millimeter, 330.0 * PressureUnits.Mpa),
                (bars, 400.0 * LengthUnits.Millimeter, 320.0 * PressureUnits.Mpa),
            },
            ultimateStrengthTension = 480.0 * PressureUnits.Mpa
        },
        new()
        {
            id = "rsTUC_sWRUeJoXZMyqC56w",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "300",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrengths = new[] {
                (sections, 11.0 * LengthUnits.Millimeter, 320.0 * PressureUnits.Mpa),
                (sections, 17.0 * LengthUnits.Millimeter, 300.0 * PressureUnits.Mpa),
                (sections, 100.0 * LengthUnits.Millimeter, 280.0 * PressureUnits.Mpa),
                (bars, 50.0 * LengthUnits.Millimeter, 300.0 * PressureUnits.Mpa),
                (bars, 100.0 * LengthUnits.Millimeter, 290.0 * PressureUnits.Mpa),
                (bars, 400.0 * LengthUnits.Millimeter, 280.0 * PressureUnits.Mpa),
            },
            ultimateStrengthTension = 440.0 * PressureUnits.Mpa
        },
        new()
        {
            id = "5JfA4h5nSTS5uo2r0e2kmA",
            country = "au",
            category = MaterialCategory.Steel,
            nameKey = deflection_materials.steel.ToString(),
            standardCode = "250",
            elasticModulus = 200.0 * PressureUnits.Gpa,
            shearModulus = 77.2 * PressureUnits.Gpa,
            weightDensity = 7850.0 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
            yieldStrengths = new[] {
                (sections, 11.0 * LengthUnits.Millimeter, 260.0 * PressureUnits.Mpa),
                (sections, 40.0 * LengthUnits.Millimeter, 250.0 * PressureUnits.Mpa),
                (sections, 100.0 * LengthUnits.Millimeter, 230.0 * PressureUnits.Mpa),
                (bars, 50.0 * LengthUnits.Millimeter, 250.0 * PressureUnits.Mpa),
                (bars, 400.0 * LengthUnits.Millimeter, 230.0 * PressureUnits.Mpa),
            },
            ultimateStrengthTension = 410.0 * PressureUnits.Mpa
        }
    };
}
