/*
 * String identifiers for the supported section shapes, usable as constants or enumerated through
 * values.
 */
namespace beamer.model.db
{
    static class SectionTypes
    {
        public const string i_beam = "i_beam";
        public const string c_channel = "c_channel";
        public const string lipped_c_channel = "lipped_c_channel";
        public const string angle = "angle";
        public const string lipped_angle = "lipped_angle";
        public const string t_beam = "t_beam";
        public const string round_solid = "round_solid";
        public const string round_pipe = "round_pipe";
        public const string rectangular_pipe = "rectangular_pipe";
        public const string rectangular_solid = "rectangular_solid";
        public const string lipped_z = "lipped_z";
        /// <summary>
        /// Builds a new array of all eleven identifiers, in declared order, on every access, so a
        /// caller changing it does not affect others.
        /// </summary>
        public static string[] values => new[] { i_beam, c_channel, lipped_c_channel, angle, lipped_angle, t_beam, round_solid,
            round_pipe, rectangular_pipe, rectangular_solid, lipped_z};
    }
}
