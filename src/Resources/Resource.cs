// The ids of the Android resources under Resources/ that the code names (Xamarin.Android generates this class at
// build time; here it is written by hand with the members used).
namespace jalrofen.shafter
{
	public partial class Resource
	{
		public partial class Style
		{
			public const int ThemeDark = 0x7f0f0001;
			public const int ThemeLight = 0x7f0f0002;
			public const int Theme_Ixtaro_Loading = 0x7f0f0003;
		}
	}
}
