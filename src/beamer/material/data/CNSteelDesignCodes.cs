/*
 * Holds a fixed table of eleven structural steel grades, Q215 through Q690, as material_db_record
 * entries built from unit-bearing values. Each value is formed by multiplying a plain number by a
 * unit constant from PressureUnits, LengthUnits or MassVolumeDensityUnits, such as 200 *
 * PressureUnits.Gpa, and each product is stored as a value_with_units. All eleven records share
 * the same country, category, name key, elastic modulus, shear modulus and weight density. They
 * differ in grade code and in their strength tables, which pair a length with a strength for
 * ShapeSelector.any.
 */
using beamer.model.material;
using ixtaro.numerics;
using ixtaro.strings;


namespace beamer.material.data {
    /// <summary>
    /// Static and internal, so the array is shared within the assembly and is never instantiated.
    /// The static field initializer builds the whole array once, before the class is first used.
    /// </summary>
    internal static class CNSteels {
        /// <summary>
        /// Eleven records in ascending grade order. Every id differs, so it can key a record. Every
        /// nameKey is deflection_materials.steel.ToString(), which yields the enum member's name,
        /// so all entries share one name key and only standardCode tells them apart. In every
        /// yieldStrengths and ultimateStrengths table, the rows run in ascending order of their
        /// length value, and the strength never rises from one row to the next. For example, Q235
        /// goes 16 mm → 235 MPa, 40 → 225, 60 → 215, 100 → 215, 150 → 195, 200 → 185. New rows
        /// should keep the same ordering as the existing tables.
        /// </summary>
        public static material_db_record[] list = new material_db_record[] {
            new material_db_record { 
				// Records set their ultimate strength in one of two shapes, never both. Q215, Q235
				// and Q275 give a single (lower, upper) pair in ultimateStrengthTensionRange;
				// Q215, for instance, gives (335 MPa, 450 MPa). Q345 and every grade after it give
				// a per-length ultimateStrengths table, such as Q345's 100 mm → 470 MPa and 400 mm
				// → 450 MPa, and leave the range unset. Any code that reads these records has to
				// handle both shapes. The tables also differ in length and reach. Q345 lists nine
				// yield rows, up to 400 mm. Q500 and Q550 stop at 100 mm. Q620 and Q690 stop at 80
				// mm, and their ultimate tables start at 40 mm rather than 16 mm.
				id="GAoTkeQkRAShLYt_ri49yw",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q215",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 215 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 205 * PressureUnits.Mpa),
                    (ShapeSelector.any, 60 * LengthUnits.Millimeter, 195 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 185 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 175 * PressureUnits.Mpa),
                    (ShapeSelector.any, 200 * LengthUnits.Millimeter, 165 * PressureUnits.Mpa)
                },
                ultimateStrengthTensionRange = (335 * PressureUnits.Mpa, 450 * PressureUnits.Mpa)
            },

            new material_db_record { 
				id="HDst9wCjTu2QRYDYW6ez8Q",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q235",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 235 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 225 * PressureUnits.Mpa),
                    (ShapeSelector.any, 60 * LengthUnits.Millimeter, 215 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 215 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 195 * PressureUnits.Mpa),
                    (ShapeSelector.any, 200 * LengthUnits.Millimeter, 185 * PressureUnits.Mpa)
                },
                ultimateStrengthTensionRange = (370 * PressureUnits.Mpa, 500 * PressureUnits.Mpa)
            },

            new material_db_record { 
				id="vsHMaG-mQ9Cjfj2DU8pDxw",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q275",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 275 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 265 * PressureUnits.Mpa),
                    (ShapeSelector.any, 60 * LengthUnits.Millimeter, 255 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 245 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 225 * PressureUnits.Mpa),
                    (ShapeSelector.any, 200 * LengthUnits.Millimeter, 215 * PressureUnits.Mpa)
                },
                ultimateStrengthTensionRange = (410 * PressureUnits.Mpa, 540 * PressureUnits.Mpa)
            },

            new material_db_record { 
				id="BmXqIPeMSUK7pucH29YGSA",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q345",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 345 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 335 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 325 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 315 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 305 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 285 * PressureUnits.Mpa),
                    (ShapeSelector.any, 200 * LengthUnits.Millimeter, 275 * PressureUnits.Mpa),
                    (ShapeSelector.any, 250 * LengthUnits.Millimeter, 265 * PressureUnits.Mpa),
                    (ShapeSelector.any, 400 * LengthUnits.Millimeter, 265 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 470 * PressureUnits.Mpa),
                    (ShapeSelector.any, 400 * LengthUnits.Millimeter, 450 * PressureUnits.Mpa)
                }
            },

            new material_db_record { 
				id="XCpXVhJZT7asgckgTMVVpA",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q390",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 390 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 370 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 350 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 330 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 330 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 310 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 490 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 470 * PressureUnits.Mpa)
                }
            },

            new material_db_record { 
				id="gPfvsZUXS3u_bqEnZN1f1A",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q420",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 420 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 400 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 380 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 360 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 360 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 340 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 520 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 500 * PressureUnits.Mpa)
                }
            },

            new material_db_record { 
				id="ze-YhgzaRly5KX_bxFfSdg",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q460",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 460 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 440 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 420 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 400 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 400 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 380 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 550 * PressureUnits.Mpa),
                    (ShapeSelector.any, 150 * LengthUnits.Millimeter, 530 * PressureUnits.Mpa)
                }
            },

            new material_db_record { 
				id="J8WaP3boTNy6MqnsqpS4Jg",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q500",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 500 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 480 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 470 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 450 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 440 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 610 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 600 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 590 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 540 * PressureUnits.Mpa)
                }
            },

            new material_db_record { 
				id="muhX9hIUTIiYxB2N3tPZvQ",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q550",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 550 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 530 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 520 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 500 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 490 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 670 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 620 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 600 * PressureUnits.Mpa),
                    (ShapeSelector.any, 100 * LengthUnits.Millimeter, 590 * PressureUnits.Mpa)
                }
            },

            new material_db_record { 
				id="7z85BPJPQ_mso4CdqUCfXw",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q620",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 620 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 600 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 590 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 570 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 710 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 690 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 670 * PressureUnits.Mpa)
                }
            },
            
            new material_db_record { 
				id="k_qyb6nUQTyvjP9CcQ3O5w",
                country = "cn",
                category = "steel",
                nameKey = deflection_materials.steel.ToString(),
                standardCode = "Q690",
                elasticModulus = 200 * PressureUnits.Gpa,
                shearModulus = 77.2 * PressureUnits.Gpa,
                weightDensity = 7850 * MassVolumeDensityUnits.KilogramsPerCubicMeter,
                yieldStrengths = new (ShapeSelector, value_with_units, value_with_units)[] {
                    (ShapeSelector.any, 16 * LengthUnits.Millimeter, 690 * PressureUnits.Mpa),
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 670 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 660 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 640 * PressureUnits.Mpa)
                },
                ultimateStrengths = new (ShapeSelector selector, value_with_units relative_to, value_with_units)[] {
                    (ShapeSelector.any, 40 * LengthUnits.Millimeter, 770 * PressureUnits.Mpa),
                    (ShapeSelector.any, 63 * LengthUnits.Millimeter, 750 * PressureUnits.Mpa),
                    (ShapeSelector.any, 80 * LengthUnits.Millimeter, 730 * PressureUnits.Mpa)
                }
            }
        };
    }
}
