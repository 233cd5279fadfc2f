/*
 * Chooses a flexural limit-state case (F2 through F12) for a section from its type string, axis of
 * loading, symmetry and flange and web slenderness, then computes the nominal flexural strengths
 * for that case. determineCase is the single dispatcher: ltb, usesUnbracedLength and each
 * nominalFlexuralStrength_Mn overload call it again on the same profile and branch on its result.
 * ltb builds the lateral-torsional buckling parameters that the Mn overloads taking an ltb
 * argument pass on to the F2, F7 and F9 helpers. The four Mn overloads split the cases between
 * them, so a caller must use the overload that matches the case; any case an overload does not
 * handle ends in NotSupportedException. modification_factor_C_b supplies Cb from a sampled moment
 * curve.
 */
using System;
using ixtaro.numerics;
using ixsavo.model.calculation;
using ixsavo.steelaisc.flexure;

namespace ixsavo.steelaisc
{
    /// <summary>
    /// Holds no state; each method recomputes the case from the profile it is given, so the methods
    /// can be called in any order.
    /// </summary>
    internal static class Flexure
    {
        /// <summary>
        /// Flexure safety factor exposed to callers; the methods here return nominal strengths and
        /// none of them divides by it.
        /// </summary>
        public const double SAFETY_FACTOR = 1.67;


        /// <summary>
        /// Determine the applicable flexure strength case based on section properties.
        /// </summary>
        public static flexure_cases? determineCase(section_properties profile)
        {
            // Dispatches on the exact type string; a string matching no case label falls through
            // to the isAngle check after the switch. A null result means no supported case, which
            // makes ltb return null, usesUnbracedLength return true and every Mn overload throw
            // NotSupportedException.
            switch (profile.type)
            {
                case "i_beam":
                case "c_channel": // Flexure in channels is not described in the spec, and channels are singly symmetric, but they are similar enough to I-beams
                    // Without Fy no slenderness limit can be formed, so I-beams and channels get
                    // no case. The blocks below read b, flange thickness, h and web thickness with
                    // .Value, so those must be set or Nullable throws InvalidOperationException.
                    if (profile.yield_stress_Fy == null)
                    {
                        return null;
                    }

                    // Flange limits scale with sqrt(E/Fy): with E = 29000 and Fy = 50, sqrt(580) ≈
                    // 24.08, so lambda_p ≈ 9.15 and lambda_r ≈ 24.08 for b/tf. The same 0.38 and
                    // 1.0 factors are repeated in the F6 and F9 branches below, so a change here
                    // has to be mirrored there.
                    var flangeSlenderness = new slenderness.table_b4_1b_result
                    {
                        lambda = profile.b.Value / profile.flange_thickness_tf.Value,
                        lambda_p = 0.38 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy)),
                        lambda_r = 1.0 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy))
                    };
                    // Web ratio h/tw against the same sqrt(E/Fy); for E = 29000 and Fy = 50 the
                    // limits come to about 90.5 and 137.3.
                    var webSlenderness = new slenderness.table_b4_1b_result
                    {
                        lambda = profile.h.Value / profile.web_thickness_t_w.Value,
                        lambda_p = 3.76 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy)),
                        lambda_r = 5.7 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy))
                    };

                    // F2 needs both flange and web classified compact, major-axis bending and
                    // double symmetry; a singly symmetric I-beam never takes this branch even when
                    // compact.
                    if (profile.type == "i_beam" &&
                        profile.loadedAboutMajorAxis &&
                        profile.symmetry == symmetry.doubly_symmetric &&
                        flangeSlenderness.ratio == slenderness.flexure_limiting_ratio.compact &&
                        webSlenderness.ratio == slenderness.flexure_limiting_ratio.compact)
                    {
                        return flexure_cases.F2;
                    }

                    // Channels reach F2 only when marked singly symmetric with both elements
                    // compact; any other channel falls to the channel-only block below.
                    if (profile.type == "c_channel" &&
                        profile.loadedAboutMajorAxis &&
                        profile.symmetry == symmetry.singly_symmetric &&
                        flangeSlenderness.ratio == slenderness.flexure_limiting_ratio.compact &&
                        webSlenderness.ratio == slenderness.flexure_limiting_ratio.compact)
                    {
                        return flexure_cases.F2;
                    }

                    // Channels stop here, so they never reach the I-beam F3 to F5 tests:
                    // minor-axis bending gives F6, and a major-axis channel that missed F2 gets no
                    // case.
                    if (profile.type == "c_channel")
                    {
                        if (!profile.loadedAboutMajorAxis)
                        {
                            return flexure_cases.F6;
                        }

                        return null;
                    }

                    // From here on the profile is an i_beam. F3 covers a compact web with a
                    // noncompact or slender flange under major-axis bending of a doubly symmetric
                    // shape.
                    if (profile.loadedAboutMajorAxis &&
                        profile.symmetry == symmetry.doubly_symmetric &&
                        webSlenderness.ratio == slenderness.flexure_limiting_ratio.compact &&
                        (flangeSlenderness.ratio == slenderness.flexure_limiting_ratio.noncompact ||
                        flangeSlenderness.ratio == slenderness.flexure_limiting_ratio.slender))
                    {
                        return flexure_cases.F3;
                    }

                    // Because && binds tighter than ||, this reads as (major axis, doubly
                    // symmetric, noncompact web) or (major axis, singly symmetric, compact or
                    // noncompact web); the flange class enters neither branch.
                    if (profile.loadedAboutMajorAxis &&
                        profile.symmetry == symmetry.doubly_symmetric &&
                        webSlenderness.ratio == slenderness.flexure_limiting_ratio.noncompact ||
                        (profile.loadedAboutMajorAxis &&
                        profile.symmetry == symmetry.singly_symmetric &&
                        (webSlenderness.ratio == slenderness.flexure_limiting_ratio.compact ||
                        webSlenderness.ratio == slenderness.flexure_limiting_ratio.noncompact)))
                    {
                        return flexure_cases.F4;
                    }

                    // A slender web under major-axis bending sends both doubly and singly
                    // symmetric I-beams to F5, whatever the flange class.
                    if (profile.loadedAboutMajorAxis &&
                        (profile.symmetry == symmetry.doubly_symmetric ||
                        profile.symmetry == symmetry.singly_symmetric) &&
                        webSlenderness.ratio == slenderness.flexure_limiting_ratio.slender)
                    {
                        return flexure_cases.F5;
                    }

                    // Minor-axis bending of an I-beam is F6 regardless of symmetry or element
                    // slenderness.
                    if (!profile.loadedAboutMajorAxis)
                    {
                        return flexure_cases.F6;
                    }

                    // Reached by a major-axis I-beam whose symmetry is neither doubly nor singly
                    // symmetric, or whose web or flange classification matched none of the tests
                    // above.
                    return null;
                // Pipes, angles and solids get their case from the type string alone, with no Fy
                // or slenderness check; the limits they need are formed later in the Mn overloads.
                case "rectangular_pipe":
                    return flexure_cases.F7_rectangular_pipe;
                case "round_pipe":
                    return flexure_cases.F8_round_hss;
                case "t_beam":
                    // Minor axis is F6, but we don't support that.
                    if (profile.loadedAboutMajorAxis)
                    {
                        return flexure_cases.F9_tees;
                    }

                    return null;
                case "angle":
                    return flexure_cases.F10_single_angles;
                case "rectangular_solid":
                case "round_solid":
                    return flexure_cases.F11_bars_and_rounds;
            }

            // Type strings matching no label land here: such a profile not flagged as an angle is
            // treated as F12, and a flagged one gets no case.
            if (!profile.isAngle)
            {
                return flexure_cases.F12;
            }

            return null;
        }


        /// <summary>
        /// Builds the lateral-torsional buckling parameter object for F2, F3, F7 and F9 sections by
        /// delegating to each case's helper; every other case, and a null case, yields null. For F3
        /// the object comes from F3.LpMp, yet the F3 Mn branch hands it to
        /// F2.lateralTorsionalBuckling, so those two must agree on its contents.
        /// </summary>
        internal static ltb ltb(section_properties profile)
        {
            var flexureCase = determineCase(profile);

            if (flexureCase is not null)
            {
                switch (flexureCase)
                {
                    case flexure_cases.F2:
                        return F2.F2_2(profile);
                    case flexure_cases.F3:
                        return F3.LpMp(profile);
                    case flexure_cases.F7_rectangular_pipe:
                        return F7.F7_4(profile);
                    case flexure_cases.F9_tees:
                        return F9.LTB(profile);
                }
            }

            return null;
        }


        /// <summary>
        /// Returns true if the section is subject to lateral-torsional buckling or the
        /// unbraced length for some other reason.
        /// </summary>
        public static bool usesUnbracedLength(section_properties profile)
        {
            // Only F6, F8, F10 and F12, plus F11 bars that are round or square, report that
            // unbraced length has no effect; every other case, including a profile with no case at
            // all, returns true.
            var flexureCase = determineCase(profile);

            if (flexureCase is not null)
            {
                switch (flexureCase)
                {
                    case flexure_cases.F6:
                        return false;
                    case flexure_cases.F8_round_hss:
                        return false;
                    case flexure_cases.F10_single_angles:
                        return false;
                    case flexure_cases.F11_bars_and_rounds:
                        // Within F11 only a non-square rectangular solid depends on unbraced
                        // length; round bars and square bars do not.
                        if (profile.type == "round_solid" || profile.isSquare)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    case flexure_cases.F12:
                        return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Auto-determine the strength case and calculate nominal flexural strength Mn.
        /// </summary>
        public static ixsavo.model.strength.flexure_strength nominalFlexuralStrength_Mn(section_properties profile, double Cb, double unbracedLength, ltb ltb)
        {
            // Handles F2, F3 and F7 only. Cb comes before unbracedLength here, the reverse of the
            // F11 overload, and both are doubles, so swapping them still compiles. ltb is passed
            // straight to the case helpers, so it should be the object ltb() built for this same
            // profile.
            var flexureCase = determineCase(profile);

            if (flexureCase is not null)
            {
                switch (flexureCase)
                {
                    case flexure_cases.F2:
                        // Without Fy the branch returns empty yielding and LTB entries instead of
                        // throwing, so callers receive results that carry no value.
                        if (profile.yield_stress_Fy == null)
                        {
                            return new ixsavo.model.strength.flexure_strength { yielding = new ixsavo.model.strength.strength_result(), lateralTorsionalBuckling = new ixsavo.model.strength.strength_result() };
                        }

                        // Plastic moment is Fy times Zx: Fy = 50 and Zx = 100 give Mp = 5000 in
                        // the product of their units.
                        var Mp = profile.yield_stress_Fy.Value * profile.plastic_modulus_Zx;
                        // LTB strength depends on Cb, unbracedLength and the ltb parameters; its
                        // notApplicable is set explicitly to false rather than derived from the
                        // value.
                        var lateralTorsionalBucklingStrength = F2.lateralTorsionalBuckling(profile, ltb, unbracedLength, Cb);
                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = Mp },
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result { value = lateralTorsionalBucklingStrength, notApplicable = false }
                        };
                    // F3 fills only LTB and compression flange local buckling; no yielding entry
                    // is set, and LTB reuses the F2 formula with the given ltb.
                    case flexure_cases.F3:
                        if (profile.yield_stress_Fy == null)
                        {
                            return new ixsavo.model.strength.flexure_strength
                            {
                                lateralTorsionalBuckling = new ixsavo.model.strength.strength_result(),
                                compressionFlangeLocalBuckling = new ixsavo.model.strength.strength_result()
                            };
                        }

                        var _lateralTorsionalBucklingStrength = F2.lateralTorsionalBuckling(profile, ltb, unbracedLength, Cb);
                        var compressionFlangeLocalBuckling = F3.compressionFlangeLocalBuckling(profile);

                        return new ixsavo.model.strength.flexure_strength
                        {
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result { value = _lateralTorsionalBucklingStrength, notApplicable = false },
                            compressionFlangeLocalBuckling = new ixsavo.model.strength.strength_result
                            {
                                value = compressionFlangeLocalBuckling
                            }
                        };
                    case flexure_cases.F7_rectangular_pipe:
                        // F7 needs J, S and Z besides Fy; if any is null every limit state comes
                        // back empty. b, depth, h and both thicknesses are read with .Value
                        // outside this check, so they must be present.
                        if (profile.yield_stress_Fy == null || profile.torsional_constant_J == null || profile.elastic_section_modulus_S == null || profile.plastic_modulus_Z == null)
                        {
                            return new ixsavo.model.strength.flexure_strength
                            {
                                yielding = new ixsavo.model.strength.strength_result(),
                                flangeLocalBuckling = new ixsavo.model.strength.strength_result(),
                                webLocalBuckling = new ixsavo.model.strength.strength_result(),
                                lateralTorsionalBuckling = new ixsavo.model.strength.strength_result()
                            };
                        }
                        // HSS flange limits use 1.12 and 1.4 in place of the I-beam factors in
                        // determineCase: with E = 29000 and Fy = 50 they give about 26.97 and
                        // 33.71 for b/tf.
                        var flangeSlenderness = new slenderness.table_b4_1b_result
                        {
                            lambda = profile.b.Value / profile.flange_thickness_tf.Value,
                            lambda_p = 1.12 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy)),
                            lambda_r = 1.4 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy))
                        };
                        // Web limits are 2.42 and 5.7 times sqrt(E/Fy), about 58.3 and 137.3 for E
                        // = 29000 and Fy = 50; the flange result is also passed to the web check.
                        var webSlenderness = new slenderness.table_b4_1b_result
                        {
                            lambda = profile.h.Value / profile.web_thickness_t_w.Value,
                            lambda_p = 2.42 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy)),
                            lambda_r = 5.7 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy))
                        };
                        // Mp_rect feeds the flange, web and LTB checks, so it is computed before
                        // them.
                        var Mp_rect = F7.yielding_Mp(profile.yield_stress_Fy.Value, profile.plastic_modulus_Z.Value);
                        var flangeLocalBuckling = F7.flangeLocalBuckling(flangeSlenderness, Mp_rect, profile.yield_stress_Fy.Value, profile.elastic_section_modulus_S.Value, profile.b.Value, profile.depth.Value, profile.flange_thickness_tf.Value, profile.web_thickness_t_w.Value, profile.elastic_modulus_E);
                        // The web check returns its own applicability flag beside the value,
                        // whereas the flange and LTB checks signal not-applicable by returning
                        // null.
                        var (webLocalBuckling, webLocalBucklingApplicable) = F7.webLocalBuckling(webSlenderness, flangeSlenderness, Mp_rect, profile.yield_stress_Fy.Value, profile.elastic_modulus_E, profile.elastic_section_modulus_S.Value, profile.h.Value, profile.b.Value, profile.web_thickness_t_w.Value, profile.flange_thickness_tf.Value);
                        // LTB receives loadedAboutMajorAxis, isSquare and ltb; a null result is
                        // mapped to notApplicable below.
                        var lateralTorsionalBuckling = F7.lateralTorsionalBuckling(profile.elastic_modulus_E, profile.radius_of_gyration_r_yy, profile.torsional_constant_J.Value, profile.gross_area, Mp_rect, profile.yield_stress_Fy.Value, profile.elastic_section_modulus_Sx, unbracedLength, Cb, profile.loadedAboutMajorAxis, profile.isSquare, ltb);

                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = Mp_rect },
                            flangeLocalBuckling = new ixsavo.model.strength.strength_result { value = flangeLocalBuckling, notApplicable = !flangeLocalBuckling.HasValue },
                            webLocalBuckling = new ixsavo.model.strength.strength_result { value = webLocalBuckling, notApplicable = !webLocalBucklingApplicable },
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result { value = lateralTorsionalBuckling, notApplicable = !lateralTorsionalBuckling.HasValue }
                        };
                }
            }

            // Reached for every case this overload does not handle and whenever determineCase
            // returns null.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Handles only F11 solid bars and rounds; here unbracedLength comes before Cb, the reverse
        /// of the F2/F3/F7 overload.
        /// </summary>
        public static ixsavo.model.strength.flexure_strength nominalFlexuralStrength_Mn(section_properties profile, double unbracedLength, double Cb)
        {
            var flexureCase = determineCase(profile);

            if (flexureCase is not null)
            {
                switch (flexureCase)
                {
                    case flexure_cases.F11_bars_and_rounds:
                        // Solid bars need Fy and Z; depth and b are read with .Value and must be
                        // set, for round solids as well.
                        if (profile.yield_stress_Fy == null || profile.plastic_modulus_Z == null)
                        {
                            return new ixsavo.model.strength.flexure_strength { yielding = new ixsavo.model.strength.strength_result(), lateralTorsionalBuckling = new ixsavo.model.strength.strength_result() };
                        }
                        var E = profile.elastic_modulus_E;
                        var Fy = profile.yield_stress_Fy.Value;
                        var Sx = profile.elastic_section_modulus_Sx;
                        var Zx = profile.plastic_modulus_Z.Value;
                        var d = profile.depth.Value;
                        var b = profile.b.Value;
                        var loadedAboutMajorAxis = profile.loadedAboutMajorAxis;
                        // Round versus rectangular is decided from the type string, not from
                        // isSquare, and passed as a flag to both helpers.
                        var isRound = profile.type == "round_solid";

                        // Yielding also receives unbracedLength and may return null, in which case
                        // yielding is marked not applicable.
                        var yielding_Mp = F11.yielding_Mp(E, Fy, Sx, Zx, d, b, unbracedLength, loadedAboutMajorAxis, isRound);
                        var lateralTorsionalBucklingStrength = F11.lateralTorsionalBuckling(profile.elastic_modulus_E, profile.yield_stress_Fy.Value, profile.elastic_section_modulus_Sx, profile.depth.Value, profile.b.Value, unbracedLength, profile.loadedAboutMajorAxis, profile.type == "round_solid", Cb);

                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = yielding_Mp, notApplicable = !yielding_Mp.HasValue },
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result { value = lateralTorsionalBucklingStrength, notApplicable = !lateralTorsionalBucklingStrength.HasValue }
                        };
                }
            }
            throw new NotSupportedException();
        }

        /// <summary>
        /// Auto-determine the strength case and calculate nominal flexural strength Mn.
        /// </summary>
        public static ixsavo.model.strength.flexure_strength nominalFlexuralStrength_Mn(section_properties profile)
        {
            // Handles F6, F8 and F12, none of which take unbraced length, Cb or ltb.
            var flexureCase = determineCase(profile);

            if (flexureCase is not null)
            {
                switch (flexureCase)
                {
                    case flexure_cases.F6:
                        if (profile.yield_stress_Fy == null)
                        {
                            return new ixsavo.model.strength.flexure_strength { yielding = new ixsavo.model.strength.strength_result(), flangeLocalBuckling = new ixsavo.model.strength.strength_result() };
                        }

                        // Same flange limits as determineCase (0.38 and 1.0 times sqrt(E/Fy)),
                        // recomputed here because determineCase keeps no classification.
                        var compressionFlangeSlenderness = new slenderness.table_b4_1b_result
                        {
                            lambda = profile.b.Value / profile.flange_thickness_tf.Value,
                            lambda_p = 0.38 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy)),
                            lambda_r = 1.0 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy))
                        };

                        // Minor-axis yielding uses Zy and Sy rather than the x-axis moduli.
                        var yielding_Mp = F6.yielding_Mp(profile.yield_stress_Fy.Value, profile.plastic_modulus_Zy, profile.elastic_section_modulus_Sy);
                        var flangeLocalBucklingStrength = F6.flangeLocalBuckling(profile.elastic_modulus_E, profile.yield_stress_Fy.Value, profile.plastic_modulus_Zy, profile.elastic_section_modulus_Sy, profile.b.Value, profile.flange_thickness_tf.Value, compressionFlangeSlenderness);

                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = yielding_Mp },
                            flangeLocalBuckling = new ixsavo.model.strength.strength_result { value = flangeLocalBucklingStrength, notApplicable = !flangeLocalBucklingStrength.HasValue }
                        };
                    case flexure_cases.F8_round_hss:
                        if (profile.yield_stress_Fy == null || profile.elastic_section_modulus_S == null || profile.plastic_modulus_Z == null)
                        {
                            return new ixsavo.model.strength.flexure_strength { yielding = new ixsavo.model.strength.strength_result(), localBuckling = new ixsavo.model.strength.strength_result() };
                        }

                        // Round HSS wall slenderness D/t uses linear E/Fy limits, not square
                        // roots: with E = 29000 and Fy = 50, E/Fy = 580 gives lambda_p = 40.6 and
                        // lambda_r = 179.8.
                        var wallSlenderness = new slenderness.table_b4_1b_result
                        {
                            lambda = profile.outer_diameter_D.Value / profile.thickness.Value,
                            lambda_p = 0.07 * profile.elastic_modulus_E / profile.yield_stress_Fy.Value,
                            lambda_r = 0.31 * profile.elastic_modulus_E / profile.yield_stress_Fy.Value,
                        };

                        var yielding_Mp_round_hss = F8.yielding_Mp(profile.yield_stress_Fy.Value, profile.plastic_modulus_Z.Value);
                        // Only the wall classification (ratio), not the raw D/t, goes to the local
                        // buckling helper, together with D and t.
                        var localBuckling = F8.localBuckling(wallSlenderness.ratio, profile.yield_stress_Fy.Value, profile.elastic_modulus_E, profile.elastic_section_modulus_S.Value, profile.outer_diameter_D.Value, profile.thickness.Value);

                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = yielding_Mp_round_hss },
                            localBuckling = new ixsavo.model.strength.strength_result { value = localBuckling, notApplicable = !localBuckling.HasValue }
                        };
                    case flexure_cases.F12:
                        if (profile.yield_stress_Fy == null)
                        {
                            return new ixsavo.model.strength.flexure_strength { yielding = new ixsavo.model.strength.strength_result(), lateralTorsionalBuckling = new ixsavo.model.strength.strength_result(), localBuckling = new ixsavo.model.strength.strength_result() };
                        }
                        // F12 yielding uses the elastic modulus Sx; LTB and local buckling are
                        // returned as default entries with no value.
                        var yieldStrength = F12.yielding_Mp(profile.yield_stress_Fy.Value, profile.elastic_section_modulus_Sx);

                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = yieldStrength },
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result { },
                            localBuckling = new ixsavo.model.strength.strength_result { }
                        };
                }
            }

            throw new NotSupportedException();
        }


        /// <summary>
        /// F2/F7-style flexural strength solution assuming unbraced length is applicable.
        /// </summary>
        public static ixsavo.model.strength.flexure_strength nominalFlexuralStrength_Mn(section_properties profile, double unbracedLength, ltb ltb)
        {
            // Handles F4, F5, F9 and F10; this overload takes no Cb, so Cb enters none of these
            // results.
            var flexureCase = determineCase(profile);

            if (flexureCase is not null)
            {
                switch (flexureCase)
                {
                    case flexure_cases.F4:
                    case flexure_cases.F5:
                        return new ixsavo.model.strength.flexure_strength
                        {
                            compressionFlangeYielding = new ixsavo.model.strength.strength_result(),
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result(),
                            compressionFlangeLocalBuckling = new ixsavo.model.strength.strength_result(),
                            tensionFlangeYielding = new ixsavo.model.strength.strength_result()
                        };
                    case flexure_cases.F9_tees:
                        // Tees need J and Fy; with either missing, all four entries come back
                        // empty.
                        if (profile.torsional_constant_J == null || profile.yield_stress_Fy == null)
                        {
                            return new ixsavo.model.strength.flexure_strength
                            {
                                yielding = new ixsavo.model.strength.strength_result(),
                                lateralTorsionalBuckling = new ixsavo.model.strength.strength_result(),
                                compressionFlangeLocalBuckling = new ixsavo.model.strength.strength_result(),
                                compressionStemLocalBuckling = new ixsavo.model.strength.strength_result()
                            };
                        }

                        // Check flanges and stems for compactness
                        var flangeSlenderness = new slenderness.table_b4_1b_result
                        {
                            lambda = profile.b.Value / profile.flange_thickness_tf.Value,
                            lambda_p = 0.38 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy)),
                            lambda_r = 1.0 * Math.Sqrt(((double)profile.elastic_modulus_E) / ((double)profile.yield_stress_Fy))
                        };
                        // The stem stress type is computed once and reused by yielding, LTB and
                        // the stem check, though the flange buckling call below computes it again.
                        var stemAxialStress = F9.teeStemAxialStress(profile);
                        var Mp_yielding = F9.yielding_Mp(profile.yield_stress_Fy.Value, profile.elastic_section_modulus_Sx, profile.plastic_modulus_Zx, stemAxialStress);
                        var LTB = F9.lateralTorsionalBuckling(profile.yield_stress_Fy.Value, profile.elastic_modulus_E, profile.inertia_Iy, profile.torsional_constant_J.Value, profile.elastic_section_modulus_Sx, profile.depth.Value, ltb, unbracedLength, profile.plastic_modulus_Zx, stemAxialStress);

                        // Flange local buckling is checked only when the flange can be in
                        // compression; a flange in pure tension gets null, which becomes
                        // notApplicable. An unlisted enum value throws SwitchExpressionException
                        // carrying that value.
                        var flangeYieldsInCompression = F9.flangeAxialStress(profile) switch
                        {
                            axialStressType.compression => true,
                            axialStressType.both => true, // might be wrong
                            axialStressType.tension => false,
                            _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(F9.flangeAxialStress(profile))
                        };

                        var compressionFlangeLocalBuckling = flangeYieldsInCompression ? F9.compressionFlangeLocalBuckling(profile.yield_stress_Fy.Value, profile.elastic_modulus_E, profile.elastic_section_modulus_Sx, profile.plastic_modulus_Zx, profile.elastic_section_modulus_Sxc, profile.full_flange_width_bf.Value, profile.flange_thickness_tf.Value, F9.teeStemAxialStress(profile), flangeSlenderness) : null;

                        // Same mapping for the stem: stem local buckling is computed unless the
                        // stem is only in tension.
                        var stemsCanYieldInCompression = stemAxialStress switch
                        {
                            axialStressType.compression => true,
                            axialStressType.both => true, // might be wrong
                            axialStressType.tension => false,
                            _ => throw new System.Runtime.CompilerServices.SwitchExpressionException(stemAxialStress)
                        };

                        double? compressionStemLocalBuckling = stemsCanYieldInCompression ? F9.localBucklingOfTeeStemsInCompression(profile.yield_stress_Fy.Value, profile.elastic_modulus_E, profile.elastic_section_modulus_Sx, profile.depth.Value, profile.web_thickness_t_w.Value) : null;

                        // Each notApplicable flag mirrors whether its value is null; yielding is
                        // always filled in this branch.
                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result { value = Mp_yielding },
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result { value = LTB, notApplicable = LTB == null },
                            compressionFlangeLocalBuckling = new ixsavo.model.strength.strength_result { value = compressionFlangeLocalBuckling, notApplicable = compressionFlangeLocalBuckling == null },
                            compressionStemLocalBuckling = new ixsavo.model.strength.strength_result() { value = compressionStemLocalBuckling, notApplicable = compressionStemLocalBuckling == null }
                        };
                    case flexure_cases.F10_single_angles:
                        return new ixsavo.model.strength.flexure_strength
                        {
                            yielding = new ixsavo.model.strength.strength_result(),
                            lateralTorsionalBuckling = new ixsavo.model.strength.strength_result(),
                            legLocalBuckling = new ixsavo.model.strength.strength_result()
                        };
                }
            }

            throw new NotSupportedException();
        }


        /// <summary>
        /// Cb from the peak moment and the quarter-point moments, all as magnitudes: 12.5 Mmax /
        /// (2.5 Mmax + 3 MA + 4 MB + 3 MC). A uniform moment gives 12.5/12.5 = 1.0; a midspan point
        /// load on a simple span, with quarter points at half the peak, gives 12.5/9.5 ≈ 1.32.
        /// </summary>
        public static double modification_factor_C_b(NumericVector momentCurve, bool isCantilever)
        {
            double abs(NumericValue src)
            {
                return Math.Abs(src.value);
            }

            var n = momentCurve.Length;


            var M_max = abs(momentCurve.SignedMaxAbs);
            // Quarter points are sampled by truncating fractions of the sample count: for 101
            // samples the indices are 25, 50 and 75; for 4 samples they are 1, 2 and 3.
            var M_quarter = abs(momentCurve[(int)(0.250 * n)]);
            var M_mid = abs(momentCurve[(int)(0.500 * n)]);
            var M_threequarter = abs(momentCurve[(int)(0.750 * n)]);

            // Cantilevers get 1.0 regardless of the moment curve.
            if (!isCantilever)
            {
                return (12.5 * M_max / (2.5 * M_max + 3.0 * M_quarter + 4.0 * M_mid + 3.0 * M_threequarter));
            }
            else
            {
                return 1.0;
            }

        }
    }
}
