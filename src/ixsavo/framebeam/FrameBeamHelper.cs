/*
 * Solves a whole frame with one beam's entry swapped for the given beam and section, then extracts
 * that beam's reactions, solver results, loads and bracing factor. It also computes the beam's
 * length and angle from its end nodes in the frame's user units. The length helpers resolve a
 * connection by id and then its nodes by id, and return null when any lookup finds nothing.
 */
using ixsavo.model.design;
using frame.model.file;
using frame.model.integration;
using jalrofen.config;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.vectors;
using ixtaro.frame.model;
using ixsavo.model.solver;
using jalrofen.core;
using ixsavo.model.design.loads;
using frame.model.api;
using frame.service.api;
using System;
using System.Collections.Generic;
using System.Linq;
using ixsavo.model.equations;
using ixtaro.numerics;

namespace ixsavo.framebeam
{
	static class FrameBeamHelper
	{
		public static frame_beam_computed_props? solveExternalFrame(FrameViewModel frameModel, BeamAnalysisFile beam, PersistedCrossSectionModel section)
		{
			var frame = frameModel.frame;
			// Load in all the relevant deets...
			var updated = frameModel.beams.Select((a) => a.Item1.id == beam.id ? (beam, section) : a).ToArray();
			var (solution, results, solverAnalysis, solved) = FrameSolverAdapter.solve(frame, updated);

			// Single requires exactly one connection with the beam's id. The index is then used
			// for results, solved and solution arrays alike, which relies on them following the
			// order of frame.connections.
			var beamIndex = frame.connections.Select((a,index)=>(a,index)).filter((a)=>a.Item1.id == beam.id).map((a)=>a.index).Single();
			// Reactions stay null when the solver produced no results.
			var beamReactions = results?.beams[beamIndex].Item2.reactions;

			var lengthAndAngle = computeBeamLengthAndAngle(frame, beam.id);
			// A missing connection or node yields null even though the frame has already been
			// solved.
			if (lengthAndAngle == null) return null;
			var (beamLength, beamAngle) = lengthAndAngle.Value;

			var compressionEffectiveLengthFactorK = FrameBracingAnalysis.analyze(solution, beamIndex);

			return new frame_beam_computed_props
			{
				beamLength = beamLength,
				beamAngle = beamAngle,
				reactions = beamReactions,
				units = frame.format.units,
				solution = new frame_beam_solver_integration
				{
					flags = solverAnalysis,
					beamLength = beamLength.ValueInDefaultUnits,
					beamResults = solved?.beams[beamIndex],
					beam = solution.beams[beamIndex],
					beamLoads = solution.loads[beamIndex],
					compressionEffectiveLengthFactorK = compressionEffectiveLengthFactorK
				}
			};
		}

		public static (value_with_units, value_with_units)? computeBeamLengthAndAngle(FrameDesignFile frame, string beamId)
		{
			// SingleOrDefault gives null for no match but throws on a duplicated id.
			var connection = frame.connections.filter((a) => a.id == beamId).SingleOrDefault();
			if (connection == null) return null;

			return computeBeamLengthAndAngle(frame, connection);
		}

		public static (value_with_units, value_with_units)? computeBeamLengthAndAngle(FrameDesignFile frame, frame_connection connection)
		{
			frame_node? findNode(string id)
			{
				return frame.nodes.filter((f) => f.id == id).SingleOrDefault();
			}

			var unitSettings = frame.format.units;

			var nodeA = findNode(connection.nodeA);
			var nodeB = findNode(connection.nodeB);
			if (nodeA == null || nodeB == null) return null;

			return computeBeamLengthAndAngle(nodeA, nodeB, unitSettings);
		}

		public static (value_with_units, value_with_units)? computeBeamLengthAndAngle(frame_node nodeA, frame_node nodeB, Dictionary<string, unit_info> units)
		{
			var locationA = nodeA.location;
			var locationB = nodeB.location;

			// NOTE: This is not affected by changing default ***units*** because the vector is unitless.
			var diffVector = locationB.toVector() - locationA.toVector();
			// The vector runs from node A to node B, so swapping the nodes leaves the length
			// unchanged but changes the angle.
			var subjectiveLengthVal = diffVector.Magnitude.withUnitsOf(MeasurementType.Length).losslessConvertToUserUnits("length", units);
			var subjectiveAngleVal = diffVector.Angle.withUnitsOf(MeasurementType.Angle).losslessConvertToUserUnits("angle", units);
			return (subjectiveLengthVal, subjectiveAngleVal);
		}
	}
}
