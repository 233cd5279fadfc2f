/*
 * Builds the local 6x6 matrices for a beam whose degrees of freedom run x, y, rotation at node0
 * and then x, y, rotation at node1. createSpringMatrix places optional spring constants on
 * translation diagonals only. createStiffnessMatrix chooses one of four forms from the two hinge
 * flags and folds shear flexibility in through n.
 */
using ixtaro.numerics;
using frame.model.solver;

namespace ixtaro.frame.solver {
    internal static partial class stiffness_matrix {
        public static NumericValue[][] createSpringMatrix(in beam_input beam, bool isLast) {
            var matrix = new NumericValue[][] {
                new NumericValue[]{0, 0, 0, 0, 0, 0.pure()},
                new NumericValue[]{0, 0, 0, 0, 0, 0.pure()},
                new NumericValue[]{0, 0, 0, 0, 0, 0.pure()},
                new NumericValue[]{0, 0, 0, 0, 0, 0.pure()},
                new NumericValue[]{0, 0, 0, 0, 0, 0.pure()},
                new NumericValue[]{0, 0, 0, 0, 0, 0.pure()}
            };
            // spring1 acts on both translations at node0, and a null spring leaves zero.
            matrix[0][0] = beam.spring1 ?? matrix[0][0];
            matrix[1][1] = beam.spring1 ?? matrix[1][1];
            // spring2 is placed at node1 only when isLast is true, and rotation entries never get
            // a spring.
            if (isLast) {
                matrix[3][3] = beam.spring2 ?? matrix[3][3];
                matrix[4][4] = beam.spring2 ?? matrix[4][4];
            }
            return matrix;
        }

        public static NumericValue[][] createStiffnessMatrix(in beam_input beam, in beam_computed computed) {
            var E = beam.E;
            var I = beam.I;
            var A = beam.area;
            var L = computed.length;
            // n is 1/(G·As); if that comes out null it becomes 0, which drops the shear term
            // 12·ei·n from every denominator.
            var n = (1 / beam.modulusG / beam.shearArea) ?? 0;
            // ei is EI/L², so 12·ei·n is the shear parameter, and it is zero when n is 0.
            var ei = (E * I) / L / L;
            // With node1 hinged, its rotation row and column stay zero; with n = 0, E=1000, I=2
            // and L=2, ry=1500, so ry/L=750 (3EI/L³) and rz=3000 (3EI/L).
            if ((!beam.hinge0) && beam.hinge1) {
                var ea = E * A / L;
                var ry = 12 * E * I / L / L / (4 + 12 * ei * n);
                var rz = 12 * E * I / L / (4 + 12 * ei * n);
                return new NumericValue[][]{
                    new NumericValue[]{ea,0,0,-ea,0,0},
                    new NumericValue[]{0,ry/L,-ry,0,-ry/L,0},
                    new NumericValue[]{0,-ry,rz,0,ry,0},
                    new NumericValue[]{-ea,0,0,ea,0,0},
                    new NumericValue[]{0,-ry/L,ry,0,ry/L,0},
                    new NumericValue[]{0,0,0,0,0,0.pure()}
                };
            } else if (beam.hinge0 && !beam.hinge1) {
                // The mirror case, in which node0's rotation (row and column 2) is released and
                // node1 carries the rotational terms.
                var ea = E * A / L;
                var ry = 12 * E * I / L / L / (4 + 12 * ei * n);
                var rz = 12 * E * I / L / (4 + 12 * ei * n);
                return new NumericValue[][]{
                    new NumericValue[]{ea,0,0,-ea,0,0},
                    new NumericValue[]{0,ry/L,0,0,-ry/L,-ry},
                    new NumericValue[]{0,0,0,0,0,0.pure()},
                    new NumericValue[]{-ea,0,0,ea,0,0},
                    new NumericValue[]{0,-ry/L,0,0,ry/L,ry},
                    new NumericValue[]{0,-ry,0,0,ry,rz}
                };
            } else if (beam.hinge0 && beam.hinge1) {
                // Both ends hinged leaves only axial stiffness, and the rotation rows are zero;
                // the solver covers this by fixing rotation at fully hinged nodes.
                var ea = E * A / L;
                return new NumericValue[][]{
                    new NumericValue[]{ea,0,0,-ea,0,0},
                    new NumericValue[]{0,0,0,0,0,0.pure()},
                    new NumericValue[]{0,0,0,0,0,0.pure()},
                    new NumericValue[]{-ea,0,0,ea,0,0},
                    new NumericValue[]{0,0,0,0,0,0.pure()},
                    new NumericValue[]{0,0,0,0,0,0.pure()}
                };
            } else {
                // Both ends rigid: with n = 0, E=1000, I=2 and L=2, ry=500, so 12·ry/L=3000
                // (12EI/L³), while rz=1000 gives 4·rz=4000 (4EI/L).
                var ea = E * A / L;
                var ry = E * I / L / L / (1 + 12 * ei * n);
                var rz = E * I / L / (1 + 12 * ei * n);
                return new NumericValue[][]{
                    new NumericValue[]{ea,0,0,-ea,0,0},
                    new NumericValue[]{0,12*ry/L,-6*ry,0,-12*ry/L,-6*ry},
                    new NumericValue[]{0,-6*ry,(4+12*ei*n)*rz,0,6*ry,(2-12*ei*n)*rz},
                    new NumericValue[]{-ea,0,0,ea,0,0},
                    new NumericValue[]{0,-12*ry/L,6*ry,0,12*ry/L,6*ry},
                    new NumericValue[]{0,-6*ry,(2-12*ei*n)*rz,0,6*ry,(4+12*ei*n)*rz}
                };
            }
        }
    }
}
