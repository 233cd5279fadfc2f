using jalrofen.vectors;

namespace ixtaro.numerics;

/// <summary>
/// Directions on a beam's plane (along the beam, and at a right angle to it) and the angle from one direction to another.
/// </summary>
static class Angle
{
	public static Vector zero => Vector.ofValues(1, 0);

	public static Vector right => Vector.ofValues(0, 1);

	public static value_with_units angleBetween((Vector from, Vector to) directions)
	{
		return (directions.to.Angle - directions.from.Angle).withUnitsOf(MeasurementType.Angle);
	}
}
