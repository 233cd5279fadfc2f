using System.Collections.Generic;
using frame.model.file;
using ixsavo.framebeam;
using ixtaro.numerics;

namespace ixsavo.view.client;

/// <summary> The screens' door to a frame beam's geometry: its length and angle from the nodes it joins. </summary>
internal static class FrameBeamClient
{
    public static (value_with_units, value_with_units)? computeBeamLengthAndAngle(FrameDesignFile frame, string beamId)
    {
        return FrameBeamHelper.computeBeamLengthAndAngle(frame, beamId);
    }

    public static (value_with_units, value_with_units)? computeBeamLengthAndAngle(FrameDesignFile frame, frame_connection connection)
    {
        return FrameBeamHelper.computeBeamLengthAndAngle(frame, connection);
    }

    public static (value_with_units, value_with_units)? computeBeamLengthAndAngle(frame_node nodeA, frame_node nodeB, Dictionary<string, unit_info> units)
    {
        return FrameBeamHelper.computeBeamLengthAndAngle(nodeA, nodeB, units);
    }
}
