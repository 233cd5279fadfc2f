namespace jalrofen.util.config
{
	static class BuildConfiguration
	{
#if DEBUG
		internal static bool isDebug => true;
#else
		internal static bool isDebug => false;
#endif

#if UNIT_TEST
		internal static bool isUnitTest => true;
#else
		internal static bool isUnitTest => false;
#endif
	}
}
