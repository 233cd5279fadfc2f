/*
 * Two lookup tables that pair a short file-kind key with a MIME type, one for writing files and
 * one for reading them.
 */
using Android.Content;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.shafter.droid.view;
using jalrofen.util.logging;
using ixtaro.droid.view;
using Application = Android.App.Application;

namespace System.Runtime.CompilerServices {
  static class IxtaroDroidConstants {
    public static readonly (string, string)[] mimeTypeMappingWrite = {
      ("deflection", "application/vnd.ixtaro.deflection+json"),
      ("pdf", "application/pdf"),
    };

    /// <summary>
    /// Two MIME types map to the deflection key here, so a lookup by MIME type can resolve either
    /// of them to that key.
    /// </summary>
    public static readonly (string, string)[] mimeTypeMappingRead = {
      ("deflection", "application/vnd.ixtaro.deflection+json"),
      ("deflection", "application/octet-stream"),
      ("pdf", "application/pdf"),
    };
  }
}
