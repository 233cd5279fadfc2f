using frame.model.solver;
using ixtaro.frame.model;
using ixtaro.numerics;
using ixsavo.model.equations;

namespace ixtaro.frame.solver;

/// <summary>
/// A point force on a beam: its fixed-end forces and the displacements it causes inside the beam
/// when both ends are held (an end hinge frees the end moment).
/// <para>
/// From the left end, with F0/M0 the end force and moment on the beam and θ0 the end rotation
/// (rotations and moments clockwise, as the node rotations):
/// EI v'' = M0 + F0 x + P (x - a) for x ≥ a, and the shear slope v' += z·(-(F0 + P)) with z = 1/(G·As).
/// The two end conditions at x = L (v = 0 and zero rotation, or zero moment at a hinge) give F0 and M0 (or θ0).
/// </para>
/// </summary>
internal static class force_load_calculation {

  /// <summary>
  /// The right end follows from equilibrium. The axial forces sum to -px, the transverse forces to
  /// -py, and arr[5] balances moments about the right end. Example: px = 10, L = 4, a = 1 gives n0
  /// = -7.5 and arr[3] = -2.5.
  /// </summary>
  public static NumericValue[] calculateAppliedLoads(in beam_input beam, in beam_computed computed, in beam_force_load load) {
    var L = computed.length;
    var px = load.magnitude * NumericValue.cos(load.angle).cleanValue();
    var py = load.magnitude * NumericValue.sin(load.angle).cleanValue();
    var a = load.position;

    var n0 = axialEndForce(L, px, a);
    var (theta0, m0, f0) = endState(beam, L, a, py, 0);

    var arr = new NumericValue[6];
    arr[0] = n0;
    arr[1] = f0;
    arr[2] = m0;
    arr[3] = -(n0 + px);
    arr[4] = -(f0 + py);
    arr[5] = -(m0 + f0 * L + py * (L - a));
    return arr;
  }

  /// <summary>
  /// Axial displacement caused by the given load on the beam with
  /// boundaries to the left and right.
  /// </summary>
  public static step_polynomial[] dx(beam_input beam, beam_computed computed, in beam_force_load load, NumericValue left, NumericValue right) {
    var L = computed.length;
    var px = load.magnitude * NumericValue.cos(load.angle).cleanValue();
    var a = load.position;
    var ea = beam.E * beam.area;
    var n0 = axialEndForce(L, px, a);
    var zero = 0.pure();

    return new[] {
      new step_polynomial {
        left = left,
        right = a,
        coefficients = new[] { zero, -n0 / ea, zero, zero, zero, zero }
      },
      new step_polynomial {
        left = a,
        right = right,
        rightInclusive = true,
        coefficients = new[] { px * a / ea, -(n0 + px) / ea, zero, zero, zero, zero }
      }
    };
  }

  /// <summary>
  /// Deflection caused by the given load on the beam with
  /// boundaries to the left and right.
  /// </summary>
  public static step_polynomial[] dy(beam_input beam, beam_computed computed, beam_force_load load, NumericValue left, NumericValue right) {
    var L = computed.length;
    var py = load.magnitude * NumericValue.sin(load.angle).cleanValue();
    var a = load.position;
    var EI = beam.E * beam.I;
    var z = 1 / beam.modulusG / beam.shearArea ?? 0;
    var (theta0, m0, f0) = endState(beam, L, a, py, 0);
    var zero = 0.pure();

    // c1 is the initial slope. With a fixed left end theta0 is 0, so only the shear term -z·f0
    // remains.
    var c1 = -theta0 - z * f0;
    var c2 = m0 / (2 * EI);
    var c3 = f0 / (6 * EI);

    // The second piece adds py(x - a)³/(6EI) - z·py(x - a), expanded in powers of x. Both pieces
    // agree at x = a.
    return new[] {
      new step_polynomial {
        left = left,
        right = a,
        coefficients = new[] { zero, c1, c2, c3, zero, zero }
      },
      new step_polynomial {
        left = a,
        right = right,
        rightInclusive = true,
        coefficients = new[] {
          -py * a * a * a / (6 * EI) + z * py * a,
          c1 + py * a * a / (2 * EI) - z * py,
          c2 - py * a / (2 * EI),
          c3 + py / (6 * EI),
          zero,
          zero
        }
      }
    };
  }

  /// <summary> End force at the left end along the beam, both ends held: N0 = -P (L - a) / L. </summary>
  internal static NumericValue axialEndForce(NumericValue L, NumericValue px, NumericValue a) {
    return -px * (L - a) / L;
  }

  /// <summary>
  /// The left-end rotation, moment and transverse force (θ0, M0, F0) of a beam held at both ends
  /// under a transverse force py and a moment mz at a (an end hinge frees the end moment).
  /// </summary>
  internal static (NumericValue theta0, NumericValue m0, NumericValue f0) endState(in beam_input beam, NumericValue L, NumericValue a, NumericValue py, NumericValue mz) {
    // Two conditions at x = L: the deflection is 0, and either the rotation is 0 (fixed right end)
    // or the moment is 0 (hinged). Cramer's rule solves them for u1 and u2. The slot not solved
    // for is returned as 0.
    var EI = beam.E * beam.I;
    var z = 1 / beam.modulusG / beam.shearArea ?? 0;
    var b = L - a;

    // particular terms at x = L: deflection, bending rotation and moment
    var vLoad = py * b * b * b / (6 * EI) - z * py * b + mz * b * b / (2 * EI);
    var psiLoad = py * b * b / (2 * EI) + mz * b / EI;
    var tLoad = py * b + mz;

    // unknown u1: θ0 (hinge at the left end) or M0; unknown u2: F0
    var a11 = beam.hinge0 ? -L : L * L / (2 * EI);
    var a21 = beam.hinge0 ? (beam.hinge1 ? 0.pure() : -1.pure()) : (beam.hinge1 ? 1.pure() : L / EI);
    var a12 = L * L * L / (6 * EI) - z * L;
    var a22 = beam.hinge1 ? L : L * L / (2 * EI);
    var b1 = vLoad;
    var b2 = beam.hinge1 ? tLoad : psiLoad;

    var det = a11 * a22 - a12 * a21;
    // Example: both ends fixed, z = 0, py = P at a = L/2. This gives M0 = PL/8 and F0 = -P/2, and
    // then arr[5] = -PL/8.
    var u1 = (-b1 * a22 + b2 * a12) / det;
    var u2 = (-b2 * a11 + b1 * a21) / det;

    return beam.hinge0 ? (u1, 0.pure(), u2) : (0.pure(), u1, u2);
  }
}
