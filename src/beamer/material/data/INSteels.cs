/*
 * Holds a fixed catalogue of nine structural steel grades, E250 through E650, as data records for
 * the beamer material model. Each record carries one standard code together with stiffness,
 * density and strength values. Every record uses the country "in" and the category "steel", and
 * every record takes its nameKey from the same steel key, so only standardCode and id tell the
 * records apart. Each quantity is a plain number multiplied by a unit constant brought in through
 * the static usings, so values carry their units from the start. No code here reads or filters the
 * table; it only builds it.
 */
namespace beamer.material.data
{
    using beamer.model.material;
    using ixtaro.numerics;
    using static ixtaro.numerics.LengthUnits;
    using static ixtaro.numerics.MassVolumeDensityUnits;
    using static ixtaro.numerics.PressureUnits;
    using static ixtaro.strings.deflection_materials;

    /// <summary>
    /// Has only one member, a static array. It has no constructor logic of its own, so the array is
    /// built by its field initializer, which the runtime runs before the class is first used. Every
    /// caller then sees the same instance.
    /// </summary>
    static class INSteels
    {
        /// <summary>
        /// Is a public static field, not a readonly one, and its elements are record objects. Any
        /// change one caller makes to the array or to a record is seen by every other caller for
        /// the rest of the process. The grades are listed in ascending order of nominal strength,
        /// and code that depends on that order relies on this listing. All nine records share the
        /// same elasticModulus of 200 GPa, the same shearModulus of 77.2 GPa and the same density
        /// of 7850 kg per cubic metre. As a check on the stiffness pair, E / (2G) - 1 = 200 / 154.4
        /// - 1 ≈ 0.295, which is the Poisson ratio these two values imply.
        /// </summary>
        public static material_db_record[] list = new material_db_record[]
        {
            // steel material.
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                // Holds an opaque id string that is unique among the nine records; treat it as a
                // fixed key and never edit it. The properties are set in a different order in
                // different records, which is harmless because each initializer assignment stands
                // alone. In every record, yieldStrengths holds three tuples, all with
                // ShapeSelector.any, sorted by ascending tOrBelow at 20, 40 and 100 mm, and the
                // yield value falls as that bound rises. Any code that picks the first bound at or
                // above a given thickness gets the tightest band. For E350, a 30 mm thickness is
                // past 20 mm and matches 40 mm, which gives 330 MPa. No entry covers anything
                // thicker than 100 mm. ultimateStrengthTension is a single value with no thickness
                // bands.
                id = "gVM7HXJKSNOFO_Kfykm6YA",
                country = "in",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E250",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 250* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 240* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 230* Mpa),
                },
                ultimateStrengthTension = 410*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                category = "steel",
                id = "1GYIS5bIThCLXoPvE4irxQ",
                nameKey = steel.ToString(),
                standardCode = "E275",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 275* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 265* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 255* Mpa),
                },
                ultimateStrengthTension = 430*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "1bdDxGaXSG6kaUtpMb-VOw",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E300",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 300* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 290* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 280* Mpa),
                },
                ultimateStrengthTension = 440*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "YY8Y5rwfTeK274fNNhOCAQ",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E350",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 350* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 330* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 320* Mpa),
                },
                ultimateStrengthTension = 490*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "HAiMSBsYQSSimZc7q-4Qaw",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E410",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 410* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 390* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 380* Mpa),
                },
                ultimateStrengthTension = 540*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "k3bCU3BRSQeOVcKY0SqrcQ",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E450",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 450* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 430* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 420* Mpa),
                },
                ultimateStrengthTension = 570*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "LZjRkeHXSqybEFoHdCvvLg",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E550",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 550* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 530* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 520* Mpa),
                },
                ultimateStrengthTension = 650*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "WAa1KNCnQ8-X8RBIK7ceSA",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E600",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 600* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 580* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 570* Mpa),
                },
                ultimateStrengthTension = 730*Mpa
            },
            // reference: IS 1730 (Part 1): 2018
            // 20.0 mm, <= 40 mm
            new material_db_record
            {
                country = "in",
                id = "1KM2WmakR5GvzrPhEGsMZw",
                category = "steel",
                nameKey = steel.ToString(),
                standardCode = "E650",
                elasticModulus = 200*Gpa,     // 2 x 10*5 [cl. 4.4.2]
                shearModulus = 77.2*Gpa,      // [clause 4.4.2.]
                weightDensity = 7_850*KilogramsPerCubicMeter,  // 78.5kN/cubic meter.
                yieldStrengths = new (ShapeSelector s, value_with_units tOrBelow, value_with_units yieldStrength)[]
                {
                    (ShapeSelector.any, tOrBelow: 20*Millimeter, yieldStrength: 650* Mpa),
                    (ShapeSelector.any, tOrBelow: 40*Millimeter, yieldStrength: 630* Mpa),
                    (ShapeSelector.any, tOrBelow: 100*Millimeter, yieldStrength: 620* Mpa),
                },
                ultimateStrengthTension = 780*Mpa
            },
        };
    }
}
