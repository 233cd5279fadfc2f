/*
 * Catalogue of the known products, each an IxtaroProduct with a platform, an app code and a tier,
 * plus store ids, package names or link settings for some. Every catalogue property builds a new
 * instance on each read, and all builds a fresh array of them. Changes made to a returned product
 * therefore never reach later reads. The lookups filter all and finish with Single, which throws
 * unless exactly one entry matches, so an unknown key gives an exception rather than null. Product
 * equality compares only jalrofenAppCode, and the guarantee on all covers those codes.
 */
using System.Linq;
using jalrofen.util.collections;
using jalrofen.core.app;

namespace jalrofen.app;

static class IxtaroProducts
{
	/// Guarantees:
	/// - All elements will be different. See IxtaroProduct.equals
	public static IxtaroProduct[]
		all => new[]
		{
			XtructFullIos,
			XtructLiteIos,
			BeamerFullIos,
			XtructPlusDroid,
			XtructFullDroid,
			XtructLiteDroid,
			XtructPlusOsx,
			XtructPlusIos,
			XtructPlusUwp,
			XtructFullWeb,
		};
	
	/// <summary>
	/// Matches by platform and code prefix. Example: prefix "SHP" on DevicePlatform.d matches only
	/// SHPD and returns it, while prefix "SH" on DevicePlatform.i matches SHFI, SHLI and SHPI, so
	/// Single throws.
	/// </summary>
	public static IxtaroProduct
		getProductForPrefix(string ixtaroCodePrefix, DevicePlatform platform) =>
		all
			.filter(a => a.platform == platform && a.jalrofenAppCode.StartsWith(ixtaroCodePrefix))
			.Single();

	/// <summary>
	/// Entries on platforms i and o, kept in the order of all.
	/// </summary>
	public static IxtaroProduct[]
		allITunesApps =>
		all.filter(a =>
				a.platform == DevicePlatform.i ||
				a.platform == DevicePlatform.o)
			.toArray();

	public static IxtaroProduct[]
		allIosApps =>
		all.filter(a => a.platform == DevicePlatform.i)
			.toArray();

	/// <summary>
	/// Entries without an appstoreId hold null, so this needs an id carried by exactly one entry.
	/// </summary>
	public static IxtaroProduct
		getApp(string id) =>
			all.filter(a => a.appstoreId == id)
				.Single();

	/// <summary>
	/// App codes are distinct across all, so a code present in the catalogue yields its single
	/// product.
	/// </summary>
	public static IxtaroProduct
		getAppForCode(string code) =>
			all.filter(a => a.jalrofenAppCode == code)
				.Single();

	/// <summary>
	/// The only iOS entry that also carries scheme, appstoreUrlFragment and appLinkHostname; the
	/// other iOS entries leave them null.
	/// </summary>
	public static IxtaroProduct XtructFullIos =>
		new IxtaroProduct()
		{
			platform            = DevicePlatform.i,
			appstoreId          = "APPSTORE_APP_ID_1",
			vendor_id           = "shafter",
			jalrofenAppCode       = "SHFI",
			scheme              = "ixtaro-deflection",
			appstoreUrlFragment = "ixtaro-beam-deflection",
			appLinkHostname     = "applinks.example",
			tier                = app_tier.full,
		};
	
	public static IxtaroProduct XtructLiteIos =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.i,
			appstoreId    = "APPSTORE_APP_ID_2",
			vendor_id     = "shafter.lite",
			jalrofenAppCode = "SHLI",
			tier          = app_tier.lite,
		};

	public static IxtaroProduct BeamerFullIos =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.i,
			appstoreId    = "APPSTORE_APP_ID_3",
			vendor_id     = "beamer.full",
			jalrofenAppCode = "BEFI",
			tier          = app_tier.full,
		};

	public static IxtaroProduct XtructPlusUwp =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.u,
			jalrofenAppCode = "SHPU",
			tier          = app_tier.plus,
		};

	public static IxtaroProduct XtructPlusDroid =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.d,
			jalrofenAppCode = "SHPD",
			package       = "com.callatec.engineering.mechanical.calculator.deflection",
			scheme        = "ixtaro-deflection",
			appLinkHostname = "applinks.example",
			tier          = app_tier.plus,
		};

	public static IxtaroProduct XtructFullDroid =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.d,
			jalrofenAppCode = "SHFD",
			package       = "com.jalrofen.shafter.full.droid",
			scheme        = "ixtaro-deflection",
			appLinkHostname = "applinks.example",
			tier          = app_tier.full,
		};

	public static IxtaroProduct XtructLiteDroid =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.d,
			jalrofenAppCode = "SHLD",
			package       = "com.callatec.engineering.mechanical.calculator.deflection.lite",
			tier          = app_tier.lite,
		};

	public static IxtaroProduct XtructPlusIos =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.i,
			appstoreId    = "APPSTORE_APP_ID_4",
			vendor_id = "shafter.full.osx",
			jalrofenAppCode = "SHPI",
			tier          = app_tier.plus,
		};

	/// <summary>
	/// The only entry with a compatJalrofenAppCode; it has the same appstoreId and vendor_id values
	/// as XtructPlusIos.
	/// </summary>
	public static IxtaroProduct XtructPlusOsx =>
		new IxtaroProduct()
		{
			platform      = DevicePlatform.o,
			appstoreId    = "APPSTORE_APP_ID_4",
			vendor_id = "shafter.full.osx",
			jalrofenAppCode = "SHPO",
			compatJalrofenAppCode = "SHFO",
			tier          = app_tier.plus,
		};

	/// <summary>
	/// Web entry with tier plus and no store, package or link settings.
	/// </summary>
	public static IxtaroProduct XtructFullWeb => new IxtaroProduct()
	{
		platform = DevicePlatform.w,
		jalrofenAppCode = "SH_W",
		tier = app_tier.plus,
	};
}
