/*
 * Session record with ids, product and install details, screen size and scale, client timezone,
 * system and device details, locale, keyboard flag and receipt. screen_width, screen_height,
 * screen_scale and device_keyboard are not nullable, so an unfilled record carries 0 and false for
 * them. The two timestamps and client_timezone are nullable and stay unset until filled.
 */
namespace jalrofen.adto;

public struct session_event
{
    public int? v { get; set; }
    public string ss { get; set; }
    public string dd { get; set; }
    public string ii { get; set; }
    public string aa { get; set; }
    public string vv { get; set; }
    public string ff { get; set; }
    public bool? test { get; set; }
    public long? session_timestamp { get; set; }
    public long? install_timestamp { get; set; }
    public string product_code { get; set; }
    public string product_version { get; set; }
    public string product_compatibility_version { get; set; }
    public int screen_width { get; set; }
    public int screen_height { get; set; }
    public decimal screen_scale { get; set; }
    public double? client_timezone { get; set; }
    public string system_name { get; set; }
    public string system_version { get; set; }
    public string device_type { get; set; }
    public string device_model { get; set; }
    public string device_brand { get; set; }
    public string device_cpu { get; set; }
    public string device_locale { get; set; }
    public bool device_keyboard { get; set; }
    public string receipt { get; set; }
}
