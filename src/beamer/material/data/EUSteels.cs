/*
 * Holds a fixed table of three steel grade records, all under country "eu" and category "steel",
 * each giving stiffness, density and strength data. Every quantity is written as a number times a
 * unit constant brought in by the static imports, and the shape selector "any" comes from
 * ShapeSelector. Strengths are not single values but stepped lists of tuples, each pairing a shape
 * selector with a length and a strength, so whatever reads the table must pick a row by shape and
 * size.
 */
using beamer.model;
using beamer.model.material;
using ixtaro.numerics;
using ixtaro.strings;
using static ixtaro.numerics.PressureUnits;
using static ixtaro.numerics.LengthUnits;
using static beamer.model.material.ShapeSelector;
using static ixtaro.numerics.MassVolumeDensityUnits;

namespace beamer.material.data
{
    /// <summary>
    /// Has no behaviour of its own; its only member is the table below, which the rest of the
    /// program reads.
    /// </summary>
    static class EUSteels
    {
        /// <summary>
        /// Records appear in the order S235, S275, S355. All three share elastic modulus 210 GPa,
        /// shear modulus 77.2 GPa and density 7850 kg/m³, so the grades differ only in id,
        /// standardCode and their strength lists. In every list the lengths ascend and the strength
        /// never rises as the length grows; for S355, yield falls from 355 MPa at 16 mm to 265 MPa
        /// at 400 mm.
        /// </summary>
        public static material_db_record[] list = new[]
        {
            new material_db_record
            {
                // Each record carries its own id string, and the three ids differ. Because nameKey
                // is the same steel key for all three, standardCode is the only name that tells
                // the grades apart. Ultimate strength lists start at 3 mm while yield lists start
                // at 16 mm, so the two lists of one grade do not use the same length steps.
                id = "PwazPzNwRn6pJzbAhWKuxw",
                country = "eu",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "S235",
                elasticModulus = 210 * Gpa,
                shearModulus = 77.2 * Gpa,
                weightDensity = 7850 * KilogramsPerCubicMeter,
                yieldStrengths = new []
                {
                    (any, 16 * Millimeter, 235 * Mpa),
                    (any, 40 * Millimeter, 225 * Mpa),
                    (any, 63 * Millimeter, 215 * Mpa),
                    (any, 80 * Millimeter, 215 * Mpa),
                    (any, 100 * Millimeter, 215 * Mpa),
                    (any, 150 * Millimeter, 195 * Mpa),
                    (any, 200 * Millimeter, 185 * Mpa),
                    (any, 250 * Millimeter, 175 * Mpa),
                    (any, 400 * Millimeter, 165 * Mpa)
                },
                ultimateStrengths = new []
                {
                    (any, 3 * Millimeter, 360 * Mpa),
                    (any, 100 * Millimeter, 360 * Mpa),
                    (any, 150 * Millimeter, 350 * Mpa),
                    (any, 250 * Millimeter, 340 * Mpa),
                    (any, 400 * Millimeter, 330 * Mpa)
                }
            },
            new material_db_record
            {
                id = "c3rTQgvTSBCneANJzCherQ",
                country = "eu",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "S275",
                elasticModulus = 210 * Gpa,
                shearModulus = 77.2 * Gpa,
                weightDensity = 7850 * KilogramsPerCubicMeter,
                yieldStrengths = new []
                {
                    (any, 16 * Millimeter, 275 * Mpa),
                    (any, 40 * Millimeter, 265 * Mpa),
                    (any, 63 * Millimeter, 255 * Mpa),
                    (any, 80 * Millimeter, 245 * Mpa),
                    (any, 100 * Millimeter, 235 * Mpa),
                    (any, 150 * Millimeter, 225 * Mpa),
                    (any, 200 * Millimeter, 215 * Mpa),
                    (any, 250 * Millimeter, 205 * Mpa),
                    (any, 400 * Millimeter, 195 * Mpa)
                },
                ultimateStrengths = new []
                {
                    (any, 3 * Millimeter, 430 * Mpa),
                    (any, 100 * Millimeter, 410 * Mpa),
                    (any, 150 * Millimeter, 400 * Mpa),
                    (any, 250 * Millimeter, 380 * Mpa),
                    (any, 400 * Millimeter, 380 * Mpa)
                }
            },
            new material_db_record
            {
                id = "hN77xkLYTSOemgtsdY3gQA",
                country = "eu",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "S355",
                elasticModulus = 210 * Gpa,
                shearModulus = 77.2 * Gpa,
                weightDensity = 7850 * KilogramsPerCubicMeter,
                yieldStrengths = new []
                {
                    (any, 16 * Millimeter, 355 * Mpa),
                    (any, 40 * Millimeter, 345 * Mpa),
                    (any, 63 * Millimeter, 335 * Mpa),
                    (any, 80 * Millimeter, 325 * Mpa),
                    (any, 100 * Millimeter, 315 * Mpa),
                    (any, 150 * Millimeter, 295 * Mpa),
                    (any, 200 * Millimeter, 285 * Mpa),
                    (any, 250 * Millimeter, 275 * Mpa),
                    (any, 400 * Millimeter, 265 * Mpa)
                },
                ultimateStrengths = new []
                {
                    (any, 3 * Millimeter, 510 * Mpa),
                    (any, 100 * Millimeter, 470 * Mpa),
                    (any, 150 * Millimeter, 450 * Mpa),
                    (any, 250 * Millimeter, 450 * Mpa),
                    (any, 400 * Millimeter, 450 * Mpa)
                }
            }
        };
    }
}
