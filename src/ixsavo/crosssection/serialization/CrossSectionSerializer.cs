/*
 * Maps a render hint string to a new serializer instance for that shape, with one hint for each
 * serializer class.
 */
using beamer.model.crosssection;
using ixsavo.crosssection.serialization.serializers;
using System;

namespace ixsavo.crosssection.serialization
{
	internal static class CrossSectionSerializer
	{
		/// <summary>
		/// Matching is exact and case-sensitive, and a null or unlisted hint throws
		/// NotSupportedException. Save and load both come here, and they also pass the same hint to
		/// the model factory and the raster, so a new shape needs an entry in each.
		/// </summary>
		public static ICrossSectionSerializer create(string renderHint)
		{
			Type serializerType;

			switch (renderHint)
			{
				case "c_channel": serializerType = typeof(CChannelSerializer); break;
				case "lipped_c_channel": serializerType = typeof(LippedCChannelSerializer); break;
				case "round_solid": serializerType = typeof(RoundSolidSerializer); break;
				case "round_pipe": serializerType = typeof(RoundPipeSerializer); break;
				case "i_beam": serializerType = typeof(IBeamSerializer); break;
				case "rectangular_solid": serializerType = typeof(RectangularSolidSerializer); break;
				case "rectangular_pipe": serializerType = typeof(RectangularPipeSerializer); break;
				case "t_beam": serializerType = typeof(TBeamSerializer); break;
				case "angle": serializerType = typeof(AngleSerializer); break;
				case "lipped_angle": serializerType = typeof(LippedAngleSerializer); break;
				case "lipped_z": serializerType = typeof(LippedZSerializer); break;
				default: throw new NotSupportedException();
			}

			// Activator needs a public parameterless constructor on each listed type. Every call
			// returns a fresh instance, so no serializer state is shared between models.
			return (ICrossSectionSerializer)Activator.CreateInstance(serializerType);
		}
	}
}
