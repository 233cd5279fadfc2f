using System;
using ixsavo.model.design;

namespace ixsavo.view.client.dao;

internal static class CrossSectionModelHelper
{
    public static int getDegreesClockwise(cross_section_reference? reference)
    {
        return (int)Math.Round(reference?.rotation ?? 0) % 360;
    }
}
