/*
 * Connects a numpad-edited beam label to the model of a load or support. readFromModel fills a
 * NumpadState with the current value, its limits and its units for the label's MarkerType, and
 * writeToModel turns the entered number back into a value with units and stores it. Distributed
 * loads (LoadModelEx) go through one shared DistributedForceLabelService, which gets the beam
 * length and the load view's flip state. Single-point models are handled inline by marker type.
 * After each write, the controller's onLabelValueChange is called.
 */
using System;
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.model.design.loads;
using ixsavo.view.beam.controller;
using ixsavo.view.numpad;
using unit_t = ixtaro.numerics.MeasurementType;
using static ixtaro.numerics.ValueWithUnitsExtensions;

namespace ixsavo.view.beam
{
	class BeamObjectLabelController : BindableLabelController, IBeamObjectLabelController
	{
		static DistributedForceLabelService distributedForceLabelService = new DistributedForceLabelService();

		public MarkerType MarkerType { get; set; }
		public LoadOrSupportInteractionController viewModelController { get; set; }

		/// <summary>
		/// Every marker type except None is editable.
		/// </summary>
		public bool allowEditing => MarkerType != MarkerType.None;
		ixtaro.numerics.value_with_units beamLength => viewModelController.beamLength;
		public Action onInvalidate { get; set; }
		
		public override bool enableFlipSignButton
		{
			get => MarkerType == MarkerType.Magnitude1 || MarkerType == MarkerType.Magnitude2;
			// The value comes only from MarkerType, so the setter always throws.
			set => throw new NotSupportedException();
		}

		/// <summary>
		/// onInvalidate must be assigned first, or this call throws a NullReferenceException.
		/// </summary>
		public override void invalidate() => onInvalidate();

		public override void writeToModel( double? a, double nonNullableValue, unit_info units )
		{
			var value = nonNullableValue.withUnitsOf( units );
			
			var model = viewModelController.Model;
			var markerType = MarkerType;
			if ( model is LoadModelEx loadModelEx )
			{
				distributedForceLabelService.writeToModel( loadModelEx, markerType, value.value, value.units, beamLength, ((DistributedForceController)viewModelController).loadView2.isFlipped );
			}
			else
			{
				// The cast runs before the switch, so any model that is not a LoadModelEx must be
				// a SinglePointThingOnABeam, or an InvalidCastException is thrown.
				var point = (SinglePointThingOnABeam)model;
				switch ( markerType )
				{
					case MarkerType.Magnitude1:
					{
						((LoadModel)model).magnitude = value;
						break;
					}
					case MarkerType.Position1:
					{
						point.position = value;
						break;
					}
					case MarkerType.PositionZ:
					{
						// PositionZ is measured from the right end. With a 10 m beam and an entry
						// of 3 m, the stored position is 7 m, kept in the point's existing display
						// units.
						var onLeftSide = MathUtils.subtractUsingDecimals( beamLength.expressInUnits( value.units ), value.value );
						point.position = new value_with_units( onLeftSide, value.units ).CopyWithDisplayUnitsOf( point.position.displayUnits );
						
						// Keeps the units the user typed so readFromModel shows the right-side
						// distance in the same units.
						model.rightSideDisplayUnits = value.units;
						break;
					}
					default:
						jalrofen.system.Conditions.assert.thisNeverHappens();
						break;
				}
			}
			
			// Runs after either branch has updated the model.
			viewModelController.onLabelValueChange();
		}

		public override NumpadState readFromModel()
		{
			var viewModelController = this.viewModelController;
			var model = viewModelController.Model;
			var markerType = MarkerType;
				
			var state = new NumpadState();
			// Magnitudes have no bounds, so either sign is allowed. Positions cannot go below zero
			// length.
			if ( markerType == MarkerType.Magnitude1 || markerType == MarkerType.Magnitude2 )
			{
				state.MinValue = null;
				state.MaxValue = null;
			}
			else
			{
				state.MinValue = 0d.withUnitsOf( ixtaro.numerics.MeasurementType.Length );
			}
			
			if ( model is LoadModelEx loadModelEx )
			{
				var controller = viewModelController as DistributedForceController;
				// A LoadModelEx whose controller is not a DistributedForceController leaves the
				// state with only its limits set.
				if ( controller != null )
					distributedForceLabelService.readFromModel( state, loadModelEx, markerType, beamLength, controller.loadView2.isFlipped );
			}
			else
			{
				var point = (SinglePointThingOnABeam)model;
			
				switch ( markerType )
				{
					case MarkerType.Magnitude1:
					{
						var load = (LoadModel)model;
						state.value = load.magnitude;
						break;
					}
					case MarkerType.Position1:
					{
						state.value = point.position;
						state.MaxValue = beamLength;
						break;
					}
					case MarkerType.PositionZ:
					{
						var units = model.rightSideDisplayUnits;
						var length = beamLength.expressInUnits( units );
						// Does the reverse of the write. With a 10 m beam and a position of 7 m,
						// the label shows 3 m.
						var onLeftSide = MathUtils.subtractUsingDecimals( length, point.position.expressInUnits( units ) );

						state._value = onLeftSide;
						state.units = units;
						state.MaxValue = beamLength;
						break;
					}
					case MarkerType.None:
						// Returns a fresh state, which drops the minimum set above.
						return new NumpadState();
					default:
						return jalrofen.system.Conditions.assert.thisNeverReturns<NumpadState>();
				}
			}

			return state;
		}
	}
}
