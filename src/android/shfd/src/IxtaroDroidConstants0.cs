using System.Extensions;
using Android.Content;
using jalrofen.android.constant;
using jalrofen.android.util;
using jalrofen.analytics;
using jalrofen.app;
using jalrofen.droid.app;
using jalrofen.shafter.app;
using jalrofen.shafter.droid.analytics;
using jalrofen.shafter.droid.io;
using jalrofen.shafter.droid.util;
using jalrofen.shafter.droid.view;
using jalrofen.util.logging;
using ixtaro.droid.db;
using ixtaro.droid.view;
using ixsavo.view.app;
using Application = Android.App.Application;

namespace System.Runtime.CompilerServices {
  static class IxtaroDroidConstants {
    public static readonly (string, string)[] mimeTypeMappingWrite = {
      ("deflection", "application/vnd.ixtaro.deflection+json"),
      ("pdf", "application/pdf"),
    };

    public static readonly (string, string)[] mimeTypeMappingRead = {
      ("deflection", "application/vnd.ixtaro.deflection+json"),
      ("deflection", "application/octet-stream"),
      ("pdf", "application/pdf"),
    };
  }
}
