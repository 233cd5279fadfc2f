using frame.model.solver;
using ixtaro.frame.model;
using ixtaro.numerics;
using ixsavo.model.equations;

namespace ixtaro.frame.solver;

/// <summary>
/// A point moment on a beam: its fixed-end forces and the deflection it causes inside the beam
/// when both ends are held (an end hinge frees the end moment); see force_load_calculation.
/// </summary>
internal static class moment_load_calculation {

  /// <summary>
  /// A moment adds no axial force. It enters the right-end moment balance directly, so it appears
  /// in arr[5].
  /// </summary>
  public static NumericValue[] calculateAppliedLoads(in beam_input beam, in beam_computed computed, in beam_moment_load load) {
    var L = computed.length;
    var (theta0, m0, f0) = force_load_calculation.endState(beam, L, load.position, 0.pure(), load.magnitude);

    var arr = new NumericValue[6];
    arr[0] = 0.pure();
    arr[1] = f0;
    arr[2] = m0;
    arr[3] = 0.pure();
    arr[4] = -f0;
    arr[5] = -(m0 + f0 * L + load.magnitude);
    return arr;
  }

  /// <summary>
  /// A moment does not move the beam along its axis.
  /// </summary>
  public static step_polynomial[] dx(beam_input beam, beam_computed computed, in beam_moment_load load, NumericValue left, NumericValue right) {
    // A single zero piece covers the whole range.
    var zero = 0.pure();
    return new[] {
      new step_polynomial {
        left = left,
        right = right,
        rightInclusive = true,
        coefficients = new[] { zero, zero, zero, zero, zero, zero }
      }
    };
  }

  /// <summary>
  /// Deflection caused by the given moment on the beam with
  /// boundaries to the left and right.
  /// </summary>
  public static step_polynomial[] dy(beam_input beam, beam_computed computed, beam_moment_load load, NumericValue left, NumericValue right) {
    var L = computed.length;
    var mz = load.magnitude;
    var a = load.position;
    var EI = beam.E * beam.I;
    var z = 1 / beam.modulusG / beam.shearArea ?? 0;
    var (theta0, m0, f0) = force_load_calculation.endState(beam, L, a, 0.pure(), mz);
    var zero = 0.pure();

    var c1 = -theta0 - z * f0;
    var c2 = m0 / (2 * EI);
    var c3 = f0 / (6 * EI);

    // After a, the deflection adds mz(x - a)²/(2EI), expanded in powers of x. A point moment
    // leaves the shear unchanged, so no z term is added.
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
          mz * a * a / (2 * EI),
          c1 - mz * a / EI,
          c2 + mz / (2 * EI),
          c3,
          zero,
          zero
        }
      }
    };
  }
}
