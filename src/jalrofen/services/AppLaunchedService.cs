/*
 * Applies a beam's cross-section from an incoming cross-app link. handleCrossAppLink logs the link
 * to analytics and accepts only the deflection.example host with an /open path. It then tries the
 * cross-section uuid first and falls back to a moment-of-inertia value when the uuid is absent or
 * unknown, and either path writes into the design model held by the given view controller.
 */
using System.Globalization;
using beamer.model;
using jalrofen.app;
using jalrofen.services;
using jalrofen.system;
using jalrofen.util;
using jalrofen.utils;
using ixtaro.numerics;
using ixsavo.view.client;
using ixsavo.view.client.dao;
using ixsavo.view.design.controller;
using Uri = System.Uri;

namespace jalrofen.services
{
    internal class AppLaunchedService
    {
        public static readonly AppLaunchedService Instance = new AppLaunchedService();

        public void handleCrossAppLink(BeamDesignViewController designViewController, Uri uri)
        {
            // The whole body runs inside ExceptionFlow.ui.silence, which also receives the message
            // and tag passed after the lambda.
            ExceptionFlow.ui.silence(() =>
            {
                var pathSegments = uri.Segments;
                var parameters = QueryStringCollection.parse(uri.Query);

                AnalyticsService.Current.incomingAppLink(uri.AbsolutePath, parameters.data);

                // Uri.Segments keeps trailing slashes, so a link whose path is /open gives the
                // segments "/" and "open" and matches here, while /open/x gives "open/" and does
                // not.
                if (uri.Host == "deflection.example" && pathSegments.Length >= 2
                                                     && pathSegments[0] == "/"
                                                     && pathSegments[1] == "open"
                )
                {
                    var crossSectionUuid = parameters["crossSectionUuid"];
                    var momentOfInertiaInInternalUnits = parameters["inertiaValue"];

                    // Short-circuit order matters here: a null uuid skips the lookup, and a lookup
                    // that returns false also falls through to the inertia value.
                    if (crossSectionUuid == null || tryApplySectionInfo(designViewController, crossSectionUuid) ==
                        false)
                    {
                        tryApplyMomentOfInertia(designViewController, momentOfInertiaInInternalUnits);
                    }
                }
            }, "unexpected error caught", "als-hcal");
        }

        private bool tryApplySectionInfo(BeamDesignViewController designViewController, string crossSectionUuid)
        {
            var shapeInfo = CrossSectionApi.findByBase64Uuid(in crossSectionUuid);
            if (shapeInfo == null)
                return false;

            designViewController.model.design.crossSection = ApplyCrossSectionClient.createGeometry(
                    shapeInfo,
                    degreesClockwise: 0,
                    App.Current.UserSettings.UnitSettings
            );
            return true;
        }

        private void tryApplyMomentOfInertia(BeamDesignViewController designViewController,
                                             string momentOfInertiaInInternalUnits)
        {
            // Invariant culture with NumberStyles.Float parses "1.5e3" as 1500 and rejects a comma
            // decimal, and a null or unparsable string, zero, negative or NaN value leaves the
            // design unchanged.
            if (double.TryParse(momentOfInertiaInInternalUnits, NumberStyles.Float,
                        CultureInfo.InvariantCulture,
                        out var parsedValue)
                && parsedValue > 0
                && parsedValue.isANumber()
            )
            {
                value_with_units inertiaWithUnits =
                        parsedValue * Units.InternalUnits[MeasurementType.Inertia];

                CrossSectionModelHelper.setCustomMomentOfInertia(
                        model: designViewController.model.design,
                        momentOfInertia: inertiaWithUnits
                );
            }
        }
    }
}
