/*
 * Converts between a distributed load's model fields and the value and maximum shown in the numpad
 * for each marker, and back again. Position2 is shown as a length measured from position1, and
 * PositionZ as a distance from the beam's far end. The flipped flag decides which model end each
 * marker stands for. After each position write, writeToModel clamps the end just written onto the
 * other end if the write would change whether the load is flipped. The load then becomes zero
 * length instead of reversing its direction. sortMarkers orders the first two labels using the
 * same flipped rule.
 */
using System;
using jalrofen.vectors;
using ixtaro.numerics;
using ixsavo.model.design.loads;
using ixsavo.view.numpad;

namespace ixsavo.view.beam.controller {
	/// <summary>
	/// Maintains interface minutia for the editing of distributed forces.
	/// Usually this amounts to changing the labels, though this constructs some effort to keep the 
	/// two ends of the distributed force from being switched (thereby changing the load's direction), keep force directions the same on resolution of calcs, etc.
	/// </summary>
	internal class DistributedForceLabelService {

		public void readFromModel (NumpadState ModelState, LoadModelEx m, MarkerType viewMode, value_with_units beamLengthWUnits, bool isFlippedState) {
			switch (viewMode) {
				// Magnitudes pass through unchanged, with no maximum set.
				case MarkerType.Magnitude1: {
					ModelState.value = m.magnitude1;
					break;
				}
				case MarkerType.Magnitude2: {
					ModelState.value = m.magnitude2;
					break;
				}
				case MarkerType.Position1: {
					// Not flipped: position1 is the left end, shown as is and capped at position2.
					if (isFlippedState == false) {
						// Non-flipped state
						ModelState.value = m.position1;
						ModelState.MaxValue = m.position2;

					} else {
						// Flipped state
						var units = m.position1.UserUnits;
						var p1 = m.position1.expressInUnits (units);
						var p2 = m.position2.expressInUnits (units);
						var beamLength = beamLengthWUnits.expressInUnits (units);
						var result = jalrofen.utils.MathUtils.subtractUsingDecimals (p1, p2);
						var maximum = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLength, p2);

						jalrofen.system.Conditions.defensive.isTrue (result >= 0);

						// Value and units are set on their own fields here, unlike the branches
						// that assign value.
						ModelState._value = result;
						ModelState.units = units;
						ModelState.MaxValue = new value_with_units (maximum, units);
					}
					break;
				}
				case MarkerType.Position2: {
					if (isFlippedState == false) {
						// Non-flipped state
						var units = m.position2.UserUnits;
						var p1 = m.position2.expressInUnits (units);
						var p2 = m.position1.expressInUnits (units);
						var beamLength = beamLengthWUnits.expressInUnits (units);
						var result = jalrofen.utils.MathUtils.subtractUsingDecimals (p1, p2);
						var maximum = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLength, p2);

						jalrofen.system.Conditions.defensive.isTrue (result >= 0);

						ModelState._value = result;
						ModelState.units = units;
						ModelState.MaxValue = new value_with_units (maximum, units);
					} else {
						// Flipped state
						ModelState.value = m.position2;
						ModelState.MaxValue = m.position1;
					}
					break;
				}
				case MarkerType.PositionZ: {
					if (isFlippedState == false) {
						// Non-flipped state
						var u = m.rightSideDisplayUnits;
						var x = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLengthWUnits.expressInUnits (u), m.position2.expressInUnits (u));
						var maximum = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLengthWUnits.expressInUnits (u), m.position1.expressInUnits (u));

						jalrofen.system.Conditions.defensive.isTrue (x >= 0);

						ModelState._value = x;
						ModelState.units = u;
						ModelState.MaxValue = new value_with_units (maximum, u);
					} else {
						// Flipped state
						var u = m.rightSideDisplayUnits;
						// Flipped: position1 is now the right-hand end, so the roles of the two
						// positions swap.
						var x = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLengthWUnits.expressInUnits (u), m.position1.expressInUnits (u));
						var maximum = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLengthWUnits.expressInUnits (u), m.position2.expressInUnits (u));

						jalrofen.system.Conditions.defensive.isTrue (x >= 0);

						ModelState._value = x;
						ModelState.units = u;
						ModelState.MaxValue = new value_with_units (maximum , u);
					}
					break;
				}
				default: {
					jalrofen.system.Conditions.assert.thisNeverHappens ();
					break;
				}
			}
		}

		public void writeToModel (LoadModelEx m, MarkerType viewMode, double value, unit_info units, value_with_units beamLength, bool isFlippedState) {
			switch (viewMode) {
				case MarkerType.Magnitude1: {
					m.magnitude1 = new value_with_units (value, units);
					break;
				}
				case MarkerType.Magnitude2: {
					m.magnitude2 = new value_with_units (value, units);
					break;
				}
				case MarkerType.Position1: {
					if (isFlippedState == false) {
						// Non-flipped state
						m.position1 = new value_with_units (value, units);
						if (isFlipped (m)) {
							m.position1 = m.position2.CopyWithDisplayUnitsOf (m.position1);
						}
					} else {
						// Flipped state
						m.position1 = new value_with_units (jalrofen.utils.MathUtils.addUsingDecimals (m.position2.expressInUnits (units), value), units);
						if (isFlipped (m) == false) {
							m.position1 = m.position2.CopyWithDisplayUnitsOf (m.position1);
						}
					}
					break;
				}
				case MarkerType.Position2: {
					if (isFlippedState == false) {
						// Non-flipped state
						m.position2 = new value_with_units (jalrofen.utils.MathUtils.addUsingDecimals (m.position1.expressInUnits (units), value), units);
						if (isFlipped (m)) {
							m.position2 = m.position1.CopyWithDisplayUnitsOf (m.position2);
						}
					} else {
						// Flipped state
						m.position2 = new value_with_units (value, units);
						if (isFlipped (m) == false) {
							m.position2 = m.position1.CopyWithDisplayUnitsOf (m.position2);
						}
					}
					break;
				}
				case MarkerType.PositionZ: {
					if (isFlippedState == false) {
						// Non-flipped state
						var x = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLength.expressInUnits (units), value);
						x = Math.Max (0, x);
						jalrofen.system.Conditions.defensive.isTrue (x >= 0);
						// Keeps position2's old display units, while rightSideDisplayUnits records
						// the units used for this entry so the next read shows them.
						m.position2 = new value_with_units (x, units).CopyWithDisplayUnitsOf (m.position2.displayUnits);
						m.rightSideDisplayUnits = units;
						if (isFlipped (m)) {
							m.position2 = m.position1.CopyWithDisplayUnitsOf (m.position2);
						}
					} else {
						var x = jalrofen.utils.MathUtils.subtractUsingDecimals (beamLength.expressInUnits (units), value);
						jalrofen.system.Conditions.defensive.isTrue (x >= 0);
						// Flipped: the same conversion, applied to position1, which is the
						// right-hand end here.
						m.position1 = new value_with_units (x, units).CopyWithDisplayUnitsOf (m.position1.displayUnits);
						m.rightSideDisplayUnits = units;
						if (isFlipped (m) == false) {
							m.position1 = m.position2.CopyWithDisplayUnitsOf (m.position1);
						}
					}
					break;
				}
				default: {
					jalrofen.system.Conditions.assert.thisNeverHappens ();
					break;
				}
			}
		}

		/// <summary>
		/// Compared in default units and strict, so equal positions count as not flipped.
		/// </summary>
		public bool isFlipped (LoadModelEx loadmodelex) {
			return loadmodelex.position1.ValueInDefaultUnits > loadmodelex.position2.ValueInDefaultUnits;
		}

		/// <summary>
		/// Two labels are left as they are; three require persistentIsFlipped to be set, and only
		/// the first two are ordered while the third keeps its place.
		/// </summary>
		public void sortMarkers (IBeamObjectLabelController [] ret, bool? persistentIsFlipped) {
			// Sort
			jalrofen.system.Conditions.assert.isTrue (ret.Length == 2 || ret.Length == 3, "Expected true", 0, "dfls-sm-1");
			if (ret.Length == 2) {
				// We don't need to sort if 2.
				return;
			}
			jalrofen.system.Conditions.assert.isSet (persistentIsFlipped, "Nullable value is not set.", "dfls-sm-2");
			if (persistentIsFlipped != true) {
				// Not flipped: swaps only when the first is strictly larger, so equal values keep
				// their order.
				if (ret [0].MarkerValue.ValueInDefaultUnits > ret [1].MarkerValue.ValueInDefaultUnits) {
					jalrofen.utils.MathUtils.swap (ref ret [0], ref ret [1]);
				}
			} else {
				// Flipped: equal values also swap, so ties come out in the opposite order from the
				// non-flipped case.
				if (ret [0].MarkerValue.ValueInDefaultUnits >= ret [1].MarkerValue.ValueInDefaultUnits) {
					jalrofen.utils.MathUtils.swap (ref ret [0], ref ret [1]);
				}
			}
		}
	}
}
