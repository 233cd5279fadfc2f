/*
 * Computes, for a load whose intensity varies linearly between two positions on one beam, the six
 * end reactions and the axial and transverse displacement along the beam as piecewise polynomials.
 * The magnitudes at both load ends are split into axial parts (u) and transverse parts (w) by the
 * cosine and sine of one shared angle. Each method branches on the two hinge flags. When shear
 * modulus and shear area are supplied, each method adds shear flexibility through z and ey. The
 * three methods share no state; each reads only its arguments and returns a new array.
 */
using frame.model.solver;
using jalrofen.util.collections;
using ixtaro.frame.model;
using ixtaro.numerics;
using ixsavo.model.equations;

namespace ixtaro.frame.solver;

/// <summary>
/// Holds only static formula methods and has no fields.
/// </summary>
internal static class distributed_load_calculation {

  /**
   * Using Wang's formulas, table 8-11, case 6 and 7.
   * <p>
   * https://books.google.de/books?id=bgeNCwAAQBAJ&pg=PA270&lpg=PA270
   */
  public static NumericValue[] calculateAppliedLoads(in beam_input beam, in beam_computed computed, in beam_distributed_load load) {
    // x is the beam length and sits in the denominator of every reaction formula, so a nonzero
    // length is required.
    var x = computed.length;
    // When the division yields null, z falls back to 0. That makes ey 0 and leaves the
    // bending-only result.
    var z = 1 / beam.modulusG / beam.shearArea ?? 0;
    // ey = 12·E·I·z/x². The fully fixed formulas use it as 1 + ey and the single-hinge formulas as
    // 4 + ey.
    NumericValue ey = 12 * beam.E * beam.I / x / x * z;
    // Magnitude applies at l0 and magnitude2 at l1. The formulas below treat the intensity between
    // those two positions as linear.
    var l0 = load.position;
    var l1 = load.position2;
    var l02 = l0 * l0;
    var l03 = l02 * l0;
    // The u values act along the beam axis and the w values act across it. Both load ends use the
    // same angle.
    var u0 = load.magnitude * NumericValue.cos(load.angle).cleanValue();
    var w0 = load.magnitude * NumericValue.sin(load.angle).cleanValue();
    var u1 = load.magnitude2 * NumericValue.cos(load.angle).cleanValue();
    var w1 = load.magnitude2 * NumericValue.sin(load.angle).cleanValue();

    // Here l12 is the unloaded length after the load (x − l1) and li10 is the loaded length. In
    // dy, the name l12 instead means l1².
    var l12 = x - l1;
    var l12_2 = l12 * l12;
    var li10 = l1 - l0;
    var li102 = li10 * li10;

    // Slots 0–2 belong to the start and slots 3–5 to the far end, each in the order axial force,
    // transverse force, moment. The moment slot of a hinged end is never assigned.
    var arr = new NumericValue[6];
    // Each axial reaction is minus the resultant (u0 + u1)·li10/2 times its lever arm to the
    // opposite end, divided by x. Example with x = 4, l0 = 0, l1 = 2 and u0 = u1 = 1: li10 = 2 and
    // l12 = 2, so arr[0] = −2/8·(4 + 2) = −1.5 and arr[3] = −2/8·(0 + 2) = −0.5. Together they
    // give −2, the whole load.
    arr[0] = -li10 / (2 * x) * (l12 * (u0 + u1) + li10 / (NumericValue)3 * (u1 + 2 * u0));
    arr[3] = -li10 / (2 * x) * (l0 * (u0 + u1) + li10 / (NumericValue)3 * (u0 + 2 * u1));

    // The hinge flags select the support case for transverse forces and moments. The axial
    // reactions above do not depend on them.
    if (beam.hinge0 || beam.hinge1) {
      if (!beam.hinge0 && beam.hinge1) {
        // Start fixed, far end hinged. alpha becomes the far-end transverse reaction; its shear
        // terms are weighted by ey.
        var alpha = w0 * (5 * ey * (l0 - l1) * (l02 * (3 * l0 + 6 * l12 + 7 * (l1 - l0)) + l12_2 * (3 * l0 + (l1 - l0)) + li102 * (5 * l0 + 2 * l12 + (l1 - l0)) + 8 * l0 * l12 * (l1 - l0))
                          + 3 * (l0 - l1) * (10 * l02 * l12 + 40 * l02 * l1 - 20 * l03 + 16 * li102 * l0 + 5 * li102 * l12 + 4 * li102 * l1 + 20 * l0 * l1 * l12))
                     + w1 * (5 * ey * (l0 - l1) * (l02 * (3 * l0 + 6 * l12 + 8 * (l1 - l0)) + l12_2 * (3 * l0 + 2 * (l1 - l0)) + li102 * (7 * l0 + 4 * l12 + 2 * (l1 - l0)) + 10 * l0 * l12 * (l1 - l0))
                           + 3 * (l0 - l1) * (20 * l03 - 10 * l02 * l12 + 50 * l02 * l1 - 50 * l03 + li102 * (40 * l0 + 15 * l12 + 11 * l1 - 11 * l0) + 40 * l0 * l12 * l1));
        // The 4 + ey denominator is specific to the one-hinge cases.
        alpha /= 30 * x * x * x * ((NumericValue)4 + ey);

        // This keeps force balance: arr[1] + arr[4] equals minus the resultant (w0 + w1)·li10/2.
        arr[1] = -alpha - (w0 + w1) / (NumericValue)2 * li10;
        // This keeps moment balance about the start. alpha acts at lever x, and the load resultant
        // acts at its centroid l0 + li10·(w0 + 2·w1)/(3·(w0 + w1)).
        arr[2] = alpha * x + li10 / (NumericValue)2 * (l0 * (w0 + w1) + li10 / (NumericValue)3 * (w0 + 2 * w1));
        arr[4] = alpha;
      }
      else if (beam.hinge0 && !beam.hinge1) {
        // Start hinged, far end fixed, mirroring the previous case. p1 holds the ey-weighted terms
        // and p2 the remaining terms, and gamma becomes the start transverse reaction.
        var p1 = 5 * ey * (w1 * (l12_2 * (3 * l12 + 6 * l0 + 7 * li10) + l02 * (3 * l12 + li10) + li102 * (5 * l12 + 2 * l0 + li10) + 8 * l12 * l0 * li10) + w0 * (l12_2 * (3 * l12 + 6 * l0 + 8 * li10) + l02 * (3 * l12 + 2 * li10) + li102 * (7 * l12 + 4 * l0 + 2 * li10) + 10 * l12 * l0 * li10));
        var p2 = 3 * (w1 * (10 * l12_2 * (2 * l12 + 3 * l0 + 4 * li10) + li102 * (20 * l12 + 5 * l0 + 4 * li10) + 20 * l12 * l0 * li10) + w0 * (10 * l12_2 * (2 * l12 + 3 * l0 + 5 * li10) + li102 * (40 * l12 + 15 * l0 + 11 * li10) + 40 * l12 * l0 * li10));
        var gamma = -li10 / (30 * x * x * x * ((NumericValue)4 + ey)) * (p1 + p2);

        arr[1] = gamma;
        // arr[4] and arr[5] keep force balance and moment balance about the far end, the way
        // arr[1] and arr[2] do in the previous case.
        arr[4] = -gamma - (w0 + w1) / (NumericValue)2 * li10;
        arr[5] = -gamma * x - li10 / (NumericValue)2 * (l12 * (w1 + w0) + li10 / (NumericValue)3 * (w1 + 2 * w0));
      }
      else {
        // Both ends hinged means the span is statically determinate. The transverse reactions
        // therefore follow the same lever rule as the axial ones, and no moments are set.
        arr[1] = -li10 / (2 * x) * (l12 * (w0 + w1) + li10 / (NumericValue)3 * (w1 + 2 * w0));
        arr[4] = -li10 / (2 * x) * (l0 * (w0 + w1) + li10 / (NumericValue)3 * (w0 + 2 * w1));
      }
    }
    else {
      // Both ends fixed. alpha and beta are used twice: first to build the far-end transverse
      // reaction z1, then to build the end moment z2.
      var
        alpha = 10 * ey * (w0 * (l02 * (3 * l0 + 6 * l12 + 7 * li10) + l12_2 * (3 * l0 + li10) + li102 * (5 * l0 + 2 * l12 + li10) + 8 * l0 * l12 * li10) + w1 * (l02 * (3 * l0 + 6 * l12 + 8 * li10) + l12_2 * (3 * l0 + 2 * li10) + li102 * (7 * l0 + 4 * l12 + 2 * li10) + 10 * l0 * l12 * li10));
      var
        beta = 3 * (w0 * (10 * l02 * (l0 + 3 * l12 + 3 * li10) + li102 * (15 * l0 + 5 * l12 + 3 * li10) + 20 * l0 * l12 * li10) + w1 * (10 * l02 * (l0 + 3 * l12 + 3 * li10) + li102 * (25 * l0 + 15 * l12 + 7 * li10) + 40 * l0 * l12 * li10));
      // Check with ey = 0, w0 = w1 = w, l0 = 0 and l1 = x: alpha = 0 and beta = 30·w·x³, so z1 =
      // −w·x/2.
      var z1 = -li10 / (60 * x * x * x * ((NumericValue)1 + ey)) * (alpha + beta);

      alpha = 5 * ey * (w0 * (l02 * (6 * l12 + 4 * li10) + 2 * l12_2 * (3 * l0 + li10) + li102 * (5 * l0 + 3 * l12 + li10) + 12 * l0 * l12 * li10) + w1 * (2 * l02 * (3 * l12 + li10) + l12_2 * (6 * l0 + 4 * li10) + li102 * (3 * l0 + 5 * l12 + li10) + 12 * l0 * l12 * li10));
      beta = 2 * (w0 * (10 * l02 * (3 * l12 + 2 * li10) + li102 * (10 * l0 + 5 * l12 + 2 * li10) + 20 * l0 * l12 * li10) + w1 * (10 * l02 * (3 * l12 + li10) + li102 * (10 * l0 + 15 * l12 + 3 * li10) + 40 * l0 * l12 * li10));
      // Same check: beta = 10·w·x³, so z2 = w·x²/12. arr[2] then comes to w·x²/12 − w·x²/2 +
      // w·x²/2 = w·x²/12, and arr[5] comes to −w·x²/12.
      var z2 = li10 / (120 * x * x * ((NumericValue)1 + ey)) * (alpha + beta);


      // In that check arr[1] = w·x/2 − w·x = −w·x/2, so both ends carry half the load.
      arr[1] = -z1 - (w0 + w1) / (NumericValue)2 * li10;
      arr[2] = z2 + z1 * x + li10 / (NumericValue)2 * (l0 * (w0 + w1) + li10 / (NumericValue)3 * (w0 + 2 * w1));
      arr[4] = z1;
      arr[5] = -z2;
    }
    // Every call allocates a fresh array.
    return arr;
  }

  /// <summary>
  /// Distance function for the given load on the beam with
  /// boundaries to the left and right.
  /// </summary>
  public static step_polynomial[] dx(beam_input beam, beam_computed computed, in beam_distributed_load load, NumericValue left, NumericValue right) {
    // dx builds the axial displacement as polynomial pieces, each with a six-entry coefficient
    // array indexed by power of the position.
    var l0 = load.position;
    var l1 = load.position2;

    var u0 = load.magnitude * NumericValue.cos(load.angle).cleanValue();
    var u1 = load.magnitude2 * NumericValue.cos(load.angle).cleanValue();

    var l = computed.length;
    // Every coefficient below is divided by l and by this axial stiffness.
    var ea = beam.E * beam.area;

    // When li10 is zero the loaded piece is not built, because its coefficients divide by li10.
    var li10 = l1 - l0;
    var li102 = li10 * li10;
    var l02 = l0 * l0;
    var l03 = l02 * l0;

    // The pieces cover [left, l0], [l0, l1] and [l1, right], and notNull filters out the null
    // middle entry. In the last piece the constant equals minus l times the slope, so the
    // displacement returns to 0 at position l.
    return new step_polynomial?[] {

      new step_polynomial {
        // Before the load only the linear coefficient is nonzero, so the displacement is 0 at
        // position 0 and changes at a constant rate. The loaded piece reaches the cubic term
        // because a linear axial load is integrated twice.
        left = left,
        right = l0,
        coefficients = new[] {
          0.pure(),
          -li10 * (3 * l0 * (u0 + u1) + li10 * (2 * (u0 + u1) - u0) - 3 * l * (u0 + u1)) / 6 / l / ea,
          0.pure(),
          0.pure(),
          0.pure(),
          0.pure()
        }
      },

      (l1 - l0).isZero()
        ? null
        : new step_polynomial {
          left = l0,
          right = l1,
          coefficients = new[] {
            -1 / li10 * l03 * l * 2 * u0 / 6 / l / ea + 1 / li10 * l03 * l * (u0 + u1) / 6 / l / ea - 3 * l02 * l * u0 / 6 / l / ea,
            +1 / li10 * 3 * l02 * l * 2 * u0 / 6 / l / ea - 1 / li10 * 3 * l02 * l * (u0 + u1) / 6 / l / ea - 3 * l0 * li10 * (u0 + u1) / 6 / l / ea + 3 * l0 * 2 * l * u0 / 6 / l / ea + li102 * u0 / 6 / l / ea - li102 * 2 * (u0 + u1) / 6 / l / ea + li10 * 3 * l * (u0 + u1) / 6 / l / ea,
            -1 / li10 * 3 * l0 * l * 2 * u0 / 6 / l / ea + 1 / li10 * 3 * l0 * l * (u0 + u1) / 6 / l / ea - 3 * l * u0 / 6 / l / ea,
            +1 / li10 * l * 2 * u0 / 6 / l / ea - 1 / li10 * l * (u0 + u1) / 6 / l / ea,
            0.pure(),
            0.pure()
          }
        },

      new step_polynomial {
        left = l1,
        right = right,
        rightInclusive = true,
        coefficients = new[] {
          li10 * (3 * l0 * (u0 + u1) + li10 * (2 * (u0 + u1) - u0)) * l / 6 / l / ea,
          -li10 * (3 * l0 * (u0 + u1) + li10 * (2 * (u0 + u1) - u0)) / 6 / l / ea,
          0.pure(),
          0.pure(),
          0.pure(),
          0.pure()
        }
      }
    }.notNull().flatMap().toArray();
  }


  /// <summary>
  /// Deflection/slope function for the given load on the beam with
  /// boundaries to the left and right.
  /// </summary>
  public static step_polynomial[] dy(beam_input beam, beam_computed computed, beam_distributed_load load, NumericValue left, NumericValue right) {
    // dy builds the transverse deflection in the same three-piece form, with terms up to the fifth
    // power in the loaded piece.
    var l0 = load.position;
    var l1 = load.position2;
    var l02 = l0 * l0;
    var l03 = l02 * l0;
    var l04 = l03 * l0;
    var l05 = l04 * l0;

    // Unlike in calculateAppliedLoads, l12 and l13 here are l1² and l1³.
    var l12 = l1 * l1;
    var l13 = l12 * l1;

    var w0 = load.magnitude * NumericValue.sin(load.angle).cleanValue();
    var w1 = load.magnitude2 * NumericValue.sin(load.angle).cleanValue();

    var EI = beam.E * beam.I;

    var l = computed.length;
    var l2 = l * l;

    // The first factor expands (l1 − l0)³, so li103 equals (l1 − l0)⁴. The sums below also spell
    // out (l1 − l0)² as l12 + l02 − 2·l1·l0, (l − l1)² as l2 + l12 − 2·l·l1, and (l1 − l0)³ as l13
    // − 3·l12·l0 − l03 + 3·l1·l02.
    var li103 = (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * (l1 - l0);

    // z and ey are computed as in calculateAppliedLoads. With z = 0, every shear term below
    // vanishes.
    var z = 1 / beam.modulusG / beam.shearArea ?? 0;

    var ey = 12 * beam.E * beam.I / l / l * z;

    // alpha and beta stay 0 when both ends are hinged, because none of the branches below matches
    // that case.
    NumericValue beta = 0, alpha = 0;
    // Start fixed, far end hinged: only beta is set and alpha stays 0.
    if (!beam.hinge0 && beam.hinge1) {
      // S = x * l + bl
      beta = w0 * ((l1 - l0) / 2 * l0 + (l12 + l02 - 2 * l1 * l0) / 6 - 5 * ey * (l1 - l0) * (l02 * (3 * l0 + 6 * (l - l1) + 7 * (l1 - l0)) + (l2 + l12 - 2 * l * l1) * (3 * l0 + (l1 - l0)) + (l12 + l02 - 2 * l1 * l0) * (5 * l0 + 2 * (l - l1) + (l1 - l0)) + 8 * l0 * (l - l1) * (l1 - l0)) / (30 * l2 * ((NumericValue)4 + ey))
                     - 3 * (l1 - l0) * (10 * l02 * (l - l1) + 40 * l02 * l1 - 20 * l03 + 16 * (l12 + l02 - 2 * l1 * l0) * l0 + 5 * (l12 + l02 - 2 * l1 * l0) * (l - l1) + 4 * (l12 + l02 - 2 * l1 * l0) * l1 + 20 * l0 * l1 * (l - l1)) / (30 * l2 * ((NumericValue)4 + ey)))
             + w1 * ((l1 - l0) / 2 * l0 + (l12 + l02 - 2 * l1 * l0) / 3
                     - 5 * ey * (l02 * (3 * l0 + 6 * (l - l1) + 8 * (l1 - l0)) * (l1 - l0) + (l2 + l12 - 2 * l * l1) * (3 * l0 + 2 * (l1 - l0)) * (l1 - l0) + (l12 + l02 - 2 * l1 * l0) * (7 * l0 + 4 * (l - l1) + 2 * (l1 - l0)) * (l1 - l0) + 10 * l0 * (l - l1) * (l12 + l02 - 2 * l1 * l0)) / (30 * l2 * ((NumericValue)4 + ey))
                     - 3 * (l1 - l0) * (-10 * l02 * l + 60 * l02 * l1 - 30 * l03 + (l12 + l02 - 2 * l1 * l0) * (29 * l0 + 15 * l - 4 * l1) + 40 * l0 * (l - l1) * l1) / (30 * l2 * ((NumericValue)4 + ey)));
    }
    else if (beam.hinge0 && !beam.hinge1) {
      // Start hinged, far end fixed: only alpha is set and beta stays 0.
      alpha = w0 * ((l1 - l0) * ey * (3 * (l - l1) * (l2 + l12 - 2 * l * l1) + 6 * (l2 + l12 - 2 * l * l1) * l0 + 8 * (l2 + l12 - 2 * l * l1) * (l1 - l0) + 3 * l02 * (l - l1) + 2 * l02 * (l1 - l0) + 7 * (l12 + l02 - 2 * l1 * l0) * (l - l1) + 4 * (l12 + l02 - 2 * l1 * l0) * l0 + 2 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) + 10 * (l - l1) * l0 * (l1 - l0)) / (6 * l2 * ((NumericValue)4 + ey))
                    + (l1 - l0) * (20 * (l2 + l12 - 2 * l * l1) * (l - l1) + 30 * (l2 + l12 - 2 * l * l1) * l0 + 50 * (l2 + l12 - 2 * l * l1) * (l1 - l0) + 40 * (l12 + l02 - 2 * l1 * l0) * (l - l1) + 15 * (l12 + l02 - 2 * l1 * l0) * l0 + 11 * (l12 + l02 - 2 * l1 * l0) * (l1 - l0) + 40 * (l - l1) * l0 * (l1 - l0)) / (10 * l2 * ((NumericValue)4 + ey))
                    - (l1 - l0) * (l - l1) / 2 - (l12 + l02 - 2 * l1 * l0) / 3)
            + w1 * ((l1 - l0) * 5 * ey * ((l2 + l12 - 2 * l * l1) * (3 * (l - l1) + 6 * l0 + 7 * (l1 - l0)) + l02 * (3 * (l - l1) + (l1 - l0)) + (l12 + l02 - 2 * l1 * l0) * (5 * (l - l1) + 2 * l0 + (l1 - l0)) + 8 * (l - l1) * l0 * (l1 - l0)) / (30 * l2 * ((NumericValue)4 + ey))
                    + (l1 - l0) * 3 * (10 * (l2 + l12 - 2 * l * l1) * (2 * (l - l1) + 3 * l0 + 4 * (l1 - l0)) + (l12 + l02 - 2 * l1 * l0) * (20 * (l - l1) + 5 * l0 + 4 * (l1 - l0)) + 20 * (l - l1) * l0 * (l1 - l0)) / (30 * l2 * ((NumericValue)4 + ey))
                    - (l1 - l0) * (l - l1) / 2 - (l12 + l02 - 2 * l1 * l0) / 6);
    }
    else if (!beam.hinge0 || !beam.hinge1) {
      // This branch is reached only when neither end is hinged, since the two mixed cases are
      // taken above. It sets both beta and alpha with 1 + ey denominators.
      beta = w0 * ((l1 - l0) / 2 * l0 + (l12 + l02 - 2 * l1 * l0) / 6
                                      + ey * (-90 * (l1 - l0) * l02 * (l - l1) - 120 * l02 * (l12 + l02 - 2 * l1 * l0) - 30 * (l1 - l0) * (l2 + l12 - 2 * l * l1) * l0 - 10 * (l2 + l12 - 2 * l * l1) * (l12 + l02 - 2 * l1 * l0) - 75 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * l0 - 25 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * (l - l1) - 15 * li103 - 100 * (l12 + l02 - 2 * l1 * l0) * l0 * (l - l1) - 60 * (l1 - l0) * l03) / (120 * l2 * ((NumericValue)1 + ey))
                      + (-120 * (l1 - l0) * l02 * (l - l1) - 140 * l02 * (l12 + l02 - 2 * l1 * l0) - 70 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * l0 - 20 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * (l - l1) - 14 * li103 - 80 * l0 * (l - l1) * (l12 + l02 - 2 * l1 * l0) - 60 * (l1 - l0) * l03) / (120 * l2 * ((NumericValue)1 + ey)))
             + w1 * ((l1 - l0) / 2 * l0 + (l12 + l02 - 2 * l1 * l0) / 3
                              + ey * (-90 * (l1 - l0) * l02 * (l - l1) - 60 * (l1 - l0) * l02 * l0 - 30 * (l1 - l0) * (l2 + l12 - 2 * l * l1) * l0 - 140 * (l12 + l02 - 2 * l1 * l0) * l0 * (l - l1) - 150 * (l12 + l02 - 2 * l1 * l0) * l02 - 20 * (l12 + l02 - 2 * l1 * l0) * (l2 + l12 - 2 * l * l1) - 125 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * l0 - 55 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * (l - l1) - 40 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * (l1 - l0) + 5 * li103) / (120 * l2 * ((NumericValue)1 + ey))
                      + (-120 * (l1 - l0) * l02 * (l - l1) - 60 * (l1 - l0) * l02 * l0 - 160 * l02 * (l12 + l02 - 2 * l1 * l0) - 160 * l0 * (l - l1) * (l12 + l02 - 2 * l1 * l0) - 130 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * l0 - 60 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) * (l - l1) - 36 * li103) / (120 * l2 * ((NumericValue)1 + ey)));

      // Each load end contributes a product of the loaded length and a bracket whose ey part
      // carries the shear effect.
      alpha = -w0 * (l1 - l0)
              * (5 * ey * (l02 * (6 * (l - l1) + 4 * (l1 - l0)) + 2 * (l2 + l12 - 2 * l * l1) * (3 * l0 + (l1 - l0)) + (l12 + l02 - 2 * l1 * l0) * (5 * l0 + 3 * (l - l1) + (l1 - l0)) + 12 * l0 * (l - l1) * (l1 - l0))
                 + 2 * (10 * l02 * (3 * (l - l1) + 2 * (l1 - l0)) + (l12 + l02 - 2 * l1 * l0) * (10 * l0 + 5 * (l - l1) + 2 * (l1 - l0)) + 20 * l0 * (l - l1) * (l1 - l0))) / (120 * l2 * ((NumericValue)1 + ey))
                - w1 * (l1 - l0)
                * (5 * ey * (2 * l02 * (3 * (l - l1) + (l1 - l0)) + (l2 + l12 - 2 * l * l1) * (6 * l0 + 4 * (l1 - l0)) + (l12 + l02 - 2 * l1 * l0) * (3 * l0 + 5 * (l - l1) + (l1 - l0)) + 12 * l0 * (l - l1) * (l1 - l0))
                   + 60 * l02 * (l - l1) + 20 * l02 * (l1 - l0) + 20 * (l12 + l02 - 2 * l1 * l0) * l0 + 30 * (l12 + l02 - 2 * l1 * l0) * (l - l1) + 6 * (l12 + l02 - 2 * l1 * l0) * (l1 - l0) + 80 * l0 * (l - l1) * (l1 - l0)) / (120 * l2 * ((NumericValue)1 + ey));
    }

    // The loaded piece divides by l1 − l0 and is built only when that length is nonzero. In it,
    // coefficient 4 equals (w0·l1 − w1·l0)/(l1 − l0)/(24·EI), the load intensity extended back to
    // position 0 over 24·EI. Coefficient 5 equals the intensity slope over 120·EI.
    return new step_polynomial?[] {

      new step_polynomial {
        // Before the load the constant term is 0, so the deflection is 0 at position 0. The
        // squared term is beta/(2·EI), and the linear term always contains l·(alpha −
        // 2·beta)/(6·EI), as it does in the other two pieces.
        left = left,
        right = l0,
        coefficients = new[] {
          0.pure(),
          l * (alpha - 2 * beta) / 6 / EI
          + w0 * ((l1 - l0) * (30 * l02 * (l - l1) + 20 * l02 * (l1 - l0) + 60 * l0 * (l2 + l12 - 2 * l * l1) + 100 * l0 * (l - l1) * (l1 - l0) + 40 * l0 * (l12 + l02 - 2 * l1 * l0) + 20 * (l2 + l12 - 2 * l * l1) * (l1 - l0) + 25 * (l - l1) * (l12 + l02 - 2 * l1 * l0) + 8 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02))
                  / 360 / EI / l
                  - (l1 - l0) * (3 * l0 + (l1 - l0) - 3 * l) / 6 / l * z)
          + w1 * ((l1 - l0) * (30 * l02 * (l - l1) + 10 * l02 * (l1 - l0) + 60 * l0 * (l2 + l12 - 2 * l * l1) + 80 * l0 * (l - l1) * (l1 - l0) + 20 * l0 * (l12 + l02 - 2 * l1 * l0) + 40 * (l2 + l12 - 2 * l * l1) * (l1 - l0) + 35 * (l - l1) * (l12 + l02 - 2 * l1 * l0) + 7 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02))
                  / 360 / EI / l
                  - (l1 - l0) * (l0 + 2 * l1 - 3 * l) / 6 / l * z),
          6 * beta / 12 / EI,
          -(alpha + beta) / 6 / EI / l
          + w0 * (-3 * (l1 - l0) * (l - l1) - 2 * (l12 + l02 - 2 * l1 * l0)) / 36 / EI / l
          + w1 * (-3 * (l1 - l0) * (l - l1) - (l12 + l02 - 2 * l1 * l0)) / 36 / EI / l,
          0.pure(),
          0.pure()
        }
      },

      (l1 - l0).isZero()
        ? null
        : new step_polynomial {
          left = l0,
          right = l1,
          coefficients = new[] {
            w0 * ((3 * l05 / (l1 - l0) + 15 * l04) / 360 / EI - (l03 / (l1 - l0) + 3 * l02) / 6 * z)
            + w1 * (-3 * l05 / (l1 - l0) / 360 / EI + l03 / (l1 - l0) / 6 * z),
            l * (alpha - 2 * beta) / 6 / EI
            + w0 * ((9 * l02 * l1 + 6 * l0 * l12 + 12 * l03 + 3 * l13) * (l1 - l0) / 360d / EI / l
                    + (-15 * l04 / (l1 - l0) - 15 * l0 * l12 - 15 * l03 - 40 * l02 * l - 30 * l1 * l2 + 30 * l2 * l1 + 20 * l0 * l1 * l - 15 * l13 - 15 * l1 * l02 + 20 * l12 * l) / 360d / EI
                    + (3 * l0 + 3 * l1 + 3 * l02 / (l1 - l0) + 2 * l02 / l - l0 * l1 / l - l12 / l) / 6 * z)
            + w1 * ((9 * l0 * l12 + 3 * l03 + 12 * l13 + 6 * l1 * l02) * (l1 - l0) / 360d / EI / l
                    + 15 * l04 / (l1 - l0) / 360d / EI
                    + (-15 * l02 - 30 * l0 * l1 + 20 * l0 * l + 40 * l1 * l - 45 * l12) * (l1 - l0) / 360d / EI
                    + (l02 * (1d / 6 / l - 1 / (l1 - l0) / 2) - l12 / 3d / l + l0 * l1 / 6d / l + l1 / 2 - l0 / 2) * z),
            6 * beta / 12 / EI
            + w0 * ((3 * l03 / (l1 - l0) + 9 * l02) / 36d / EI - (l0 / (l1 - l0) + 1) / 2d * z)
            + w1 * (-l03 / (l1 - l0) / 12d / EI + l0 / (l1 - l0) / 2d * z),
            -(alpha + beta) / l / 6 / EI
            + w0 * (-(3 * l0 + 3 * l1 - l12 / l + 2 * l02 / l - l1 * l0 / l + 3 * l02 / (l1 - l0)) / 36d / EI + 1d / 6 / (l1 - l0) * z)
            + w1 * ((3 * l0 - 3 * l1 + 2 * l12 / l - l02 / l - l0 * l1 / l + 3 * l02 / (l1 - l0)) / 36d / EI - 1d / 6 / (l1 - l0) * z),
            w0 * (l0 / (l1 - l0) + 1) / 24d / EI + w1 * (-l0 / (l1 - l0)) / 24d / EI,
            (w1 - w0) / 120d / (l1 - l0) / EI
          }
        },

      new step_polynomial {
        left = l1,
        right = right,
        rightInclusive = true,
        coefficients = new[] {
          w0 * ((-30 * (l1 - l0) * l03 - 30 * (l12 + l02 - 2 * l1 * l0) * l02 - 15 * l0 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) - 3 * li103) / 360 / EI
                + ((l1 - l0) * 3 * l0 + (l12 + l02 - 2 * l1 * l0)) / 6 * z)
          + w1 * ((-30 * (l1 - l0) * l03 - 60 * (l12 + l02 - 2 * l1 * l0) * l02 - 45 * l0 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) - 12 * li103) / 360 / EI
                + ((l1 - l0) * 3 * l0 + (l12 + l02 - 2 * l1 * l0) * 2) / 6 * z),
          l * (alpha - 2 * beta) / 6 / EI
          + w0 * ((l1 - l0) * 30 * l03 + 30 * l02 * (l12 + l02 - 2 * l1 * l0) + 15 * l0 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) + 3 * li103) / 360d / EI / l
          + w0 * (90 * l0 + 30 * (l - l1) + 50 * (l1 - l0) - 30 * l) * l * (l1 - l0) / 360d / EI
          + w0 * (-(l1 - l0) * 3 * l0 - (l12 + l02 - 2 * l1 * l0)) / 6d / l * z
          + w1 * ((l1 - l0) * 30 * l03 + 60 * l02 * (l12 + l02 - 2 * l1 * l0) + 45 * l0 * (l13 - 3 * l12 * l0 - l03 + 3 * l1 * l02) + 12 * li103) / 360d / EI / l
          + w1 * (90 * l0 + 30 * (l - l1) + 70 * (l1 - l0) - 30 * l) * l * (l1 - l0) / 360d / EI
          + w1 * (-(l1 - l0) * 3 * l0 - (l12 + l02 - 2 * l1 * l0) * 2) / 6d / l * z,
          beta / 2 / EI + w0 * (-9 * l0 - 3 * (l1 - l0)) * (l1 - l0) / 36 / EI + w1 * (-9 * l0 - 6 * (l1 - l0)) * (l1 - l0) / 36 / EI,
          -(alpha + beta) / 6 / EI / l
          + w0 * (-3 * (l - l1) / l - 2 * (l1 - l0) / l + 3) * (l1 - l0) / 36 / EI
          + w1 * (-3 * (l - l1) / l - (l1 - l0) / l + 3) * (l1 - l0) / 36 / EI,
          0.pure(),
          0.pure()
        }
      }
    }.notNull().flatMap().toArray();
  }

}
