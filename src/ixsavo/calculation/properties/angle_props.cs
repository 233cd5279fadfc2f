/*
 * Immutable result of Angle.props: principal angle theta in radians, principal-axis inertias,
 * section moduli, radii of gyration and area.
 */
namespace ixsavo.calculation.properties
{
    readonly struct angle_props
    {
        public double theta { get; init; }
        public double Iw { get; init; }
        public double Iz { get; init; }
        public double Sw { get; init; }
        public double Sz { get; init; }
        public double rw { get; init; }
        public double rz { get; init; }
        public double area { get; init; }
    }
}
