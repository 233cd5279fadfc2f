/*
 * Lists a shape's properties as a vertical stack of rows, beginning with a designation row, and
 * draws x, y and z axis brackets beside grouped rows. receiveProps stores the model, number
 * formatting and units, then on the main thread rebuilds every row and checks the inertia row that
 * matches the rotation. Rows are made from the model's available values, dropped when no render
 * info exists, and limited to the configured library properties. A row is clickable when a
 * cross-section binding or the configuration lists its key. Tapping a row restyles all rows and
 * reports the key through ButtonSelectionHandler.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using beamer.common.render;
using beamer.model.app;
using beamer.model.db;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using jalrofen.drawing;
using jalrofen.app;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.utils;
using jalrofen.util.collections;
using jalrofen.view;
using jalrofen.vectors;
using beamer.model.shape;
using beamer.model.crosssection.binding;
using beamer.view.dao;
using beamer.view.drawing;
using ixsavo.view.app;
using ixsavo.view.components;

namespace ixsavo.view.crosssections.summary
{
    class ShapeSummaryPropertiesView : PortableVerticalScrollView
    {
        /// <summary>
        /// Holds the last non-null model, because receiveProps ignores a null argument instead of
        /// clearing the view.
        /// </summary>
        private ShapeInfo? model;
        private number_display_formatting notation { get; set; }
        private LightweightUserUnitsFacade units { get; set; }
        private jalrofen.core.config.theme theme
        {
            get => Presentation.Current.lightThemeAlpha;
        }
        public bool enableSafeArea { get; set; }
        public user_context? userContext { get; set; }
        private APortableView backgroundView;

        /// <summary>
        /// Rows start this far down; the panel fill and separator line in paintBackgroundView are
        /// also drawn from this offset.
        /// </summary>
        public double paddingTop = 0.0;
        /// <summary>
        /// Axis groups used only for the brackets: each bracket runs from the first to the last
        /// shown row whose key is in its group.
        /// </summary>
        private readonly shape_property_key[] xGroup = [
            shape_property_key.inertia_xx,
            shape_property_key.plastic_section_modulus_xx,
            shape_property_key.elastic_section_modulus_xx,
            shape_property_key.radius_of_gyration_xx,
            shape_property_key.centroid_x,
            shape_property_key.centroid_xy,
        ];
        private readonly shape_property_key[] yGroup = [
            shape_property_key.inertia_yy,
            shape_property_key.plastic_section_modulus_yy,
            shape_property_key.elastic_section_modulus_yy,
            shape_property_key.radius_of_gyration_yy,
            shape_property_key.centroid_y,
        ];
        private readonly shape_property_key[] zGroup = [
            shape_property_key.inertia_zz,
            shape_property_key.elastic_section_modulus_zz,
            shape_property_key.radius_of_gyration_zz
        ];

        private DetailsPropertyView inertiaXPropertyView;
        public DetailsPropertyView inertiaYPropertyView;
        private DetailsPropertyView[] propertyViews = [];
        /// <summary>
        /// Bracket endpoints taken from the axis groups; refreshed by createPropertyViews and
        /// cleared when rows are removed.
        /// </summary>
        PropertyView? x1pv, x2pv, y1pv, y2pv, z1pv, z2pv;

        public override void create()
        {
            base.create();
            addSubviews(backgroundView = new APortableView());
        }

        /// <summary>
        /// Receives the key of a tapped clickable row, or null when a row that is not clickable was
        /// tapped.
        /// </summary>
        public Action<shape_property_key?>? ButtonSelectionHandler;

        public override void style()
        {
            base.style();
            applyRowStyling();
        }

        public override void wireEvents()
        {
            base.wireEvents();
            foreach (var propertyView in propertyViews)
            {
                PortableViewHelper.wireEvents(propertyView);
                propertyView.userAction = propertyViewActionHandler;
            }

            backgroundView.Paint = paintBackgroundView;
        }

        public override void unwireEvents()
        {
            base.unwireEvents();
            unwirePropertyViews();
            backgroundView.Paint = null;
        }

        private void unwirePropertyViews()
        {
            foreach (var propertyView in propertyViews)
            {
                PortableViewHelper.unwireEvents(propertyView);
                propertyView.userAction = null;
            }
        }

        /// <summary>
        /// Compared by reference in applyRowStyling, so after a rebuild it matches none of the new
        /// rows until one is tapped.
        /// </summary>
        IPortableView selectedRow;

        private bool propertyViewActionHandler(IPortableView sender)
        {
            // Any tapped row becomes the selection, even one that is not clickable, which leaves
            // every clickable row in its normal style.
            selectedRow = sender;
            applyRowStyling();
            // Returning true marks the tap as handled only for clickable rows.
            if (sender is DetailsPropertyView { StyleAsClickable: true } view)
            {
                this.ButtonSelectionHandler?.Invoke(view.propertyKey);
                return true;
            }
            else
            {
                this.ButtonSelectionHandler?.Invoke(null);
                return false;
            }
        }

        public void receiveProps(ShapeInfo? maybeModel, int rotation, jalrofen.app.number_display_formatting notation, jalrofen.config.LightweightUserUnitsFacade units)
        {
            if (maybeModel != null)
            {
                this.model = maybeModel;
            }

            this.notation = notation;
            this.units = units;

            // Without any model there is nothing to build, but the new notation and units are
            // still kept.
            if (this.model == null)
            {
                return;
            }
            
            // Building and checking run together on the main thread, so the rows exist before the
            // rotation selects one.
            UIFramework.Current.runOnMainThread(() =>
            {
                refreshView();
                checkSelectedInertiaButton(rotation);
            });
        }

        public void checkSelectedInertiaButton(int rotation)
        {
            // With both inertia rows shown, the rotation chooses exactly one: the x row when the
            // orientation is vertical, otherwise the y row. With only the x row, it stays checked.
            if (inertiaXPropertyView != null && inertiaYPropertyView != null)
            {
                bool shouldActivateXButton = CrossSectionOrientation.isVertical(rotation);
                inertiaXPropertyView.isChecked = shouldActivateXButton;
                inertiaYPropertyView.isChecked = !shouldActivateXButton;
            }
            else if (inertiaYPropertyView == null && inertiaXPropertyView != null)
            {
                inertiaXPropertyView.isChecked = true;
            }
            inertiaXPropertyView?.invalidate();
            inertiaYPropertyView?.invalidate();
        }

        public virtual void refreshView()
        {
            // Handlers are removed before the old rows are destroyed and attached again only after
            // propertyViews holds the new rows, because wireEvents walks that array.
            PortableViewHelper.unwireEvents(this);
            removeCurrentPropertyViews();
            propertyViews = createPropertyViews().ToArray();

            // Each search matches a row keyed by its own axis inertia or by the product of
            // inertia, and takes the first match.
            inertiaXPropertyView = propertyViews.FirstOrDefault((a) => { return a.propertyKey == shape_property_key.inertia_xx || a.propertyKey == shape_property_key.inertia_xy; });
            inertiaYPropertyView = propertyViews.FirstOrDefault((a) => { return a.propertyKey == shape_property_key.inertia_yy || a.propertyKey == shape_property_key.inertia_xy; });

            PortableViewHelper.wireEvents(this);
            addSubviews(propertyViews);
            relayout();
        }

        private void removeCurrentPropertyViews()
        {
            // Unwiring first detaches the old rows' handlers before they are removed and
            // destroyed.
            unwirePropertyViews();
            foreach (var view in propertyViews)
            {
                removeSubview(view);
                view.destroy();
            }
            x1pv = null;
            x2pv = null;
            y1pv = null;
            y2pv = null;
            z1pv = null;
            z2pv = null;
        }

        private List<DetailsPropertyView> createPropertyViews()
        {
            var _theme = theme;
            var rs = new List<DetailsPropertyView>();
            // With no model the list is empty, not even holding the designation row.
            if (this.model == null) { return rs; }

            // The designation row always comes first and shows the label, material colour and
            // database strings.
            var (designation, description) = ixsavo.view.min.labels.CrossSectionLabel.label(this.model, units.metricDimensions());
            rs.Add(new DesignationNamePropertyView()
            {
                symbol = new SubscriptedText { Text = "" },
                caption = designation,
                description = description,
                HeightConstraint = Presentation.Current.RowHeight,
                backgroundColor = colors.Transparent,
                IsBold = true,
                NormalStyle = stylesheet.from(_theme.none),
                boxColor = MaterialRenderUtils.suggestedColorForShapeInfo(this.model.material),
                boxText = String.Join(",", this.model.dbDisplayString),
                padding = new Padding() { left = Presentation.Current.Margin }
            });

            var bindingView = CrossSectionBindings.create(this.model.sectionType);
            // A row is clickable when its key is bound by the section type's bindings or appears
            // in the configured extra properties.
            var interactiveProperties = getInteractiveProperties(bindingView).Concat(CrossSectionLibraryConfiguration.current.AdditionalInteractiveProperties).ToHashSet();

            var values = this.model!.getAvailableValues();
            var views = values
                .Select(val =>
                {
                    // Reading userContext.Value needs the context to be set before rows are built.
                    var sym = ixsavo.view.client.CrossSectionApi.getRenderInfo(val.Item1, this.model.sectionType, this.model.standards.FirstOrDefault(), userContext.Value);
                    // Values that have no render info produce no row; notNull below drops them.
                    if (sym == null) return (DetailsPropertyView)null;
                    var (key, currentVal) = (sym.Value.Item1, val.Item2);
                    var interactive = interactiveProperties.Contains(key);
                    // Length values are formatted as dimensions and other kinds with their
                    // measurement type's default semantic type. The shown rows are limited to
                    // libraryProperties when that list is set and are ordered by key.
                    return new DetailsPropertyView()
                    {
                        symbol = sym.Value.Item2,
                        caption = DisplayUtils.valueInPreferredUnits(currentVal, (currentVal.units.measurementType==MeasurementType.Length) ? "dimensions" : currentVal.units.measurementType?.getDefaultSemanticType(), units, notation, true, false, true, false, true),
                        description = sym.Value.Item3.ToLower(),
                        HeightConstraint = Presentation.Current.RowHeight,
                        backgroundColor = colors.Transparent,
                        IsBold = true,
                        propertyKey = key,
                        StyleAsClickable = interactive,
                        NormalStyle = interactive ? stylesheet.from(_theme.clickable) : stylesheet.from(_theme.none),
                        HighlightedStyle = interactive ? stylesheet.from(_theme.selectedHighlighted) : default,
                    };
                })
                .notNull()
                .filter(a => CrossSectionLibraryConfiguration.current.libraryProperties == null || CrossSectionLibraryConfiguration.current.libraryProperties.Contains(a.propertyKey))
                .OrderBy(a => a.propertyKey)
                .ToArray();
            // The designation row stays ahead of the sorted property rows.
            rs.AddRange(views);

            // Brackets use the sorted rows, so the first and last members of a group are the
            // lowest and highest keys shown.
            var xValues = views.filter(a => xGroup.Contains(a.propertyKey)).ToArray();
            x1pv = xValues.FirstOrDefault();
            x2pv = xValues.LastOrDefault();
            var yValues = views.filter(a => yGroup.Contains(a.propertyKey)).ToArray();
            y1pv = yValues.FirstOrDefault();
            y2pv = yValues.LastOrDefault();
            var zValues = views.filter(a => zGroup.Contains(a.propertyKey)).ToArray();
            z1pv = zValues.FirstOrDefault();
            z2pv = zValues.LastOrDefault();

            return rs;
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();
            // Rows are stacked at their minimum height across the full width: with paddingTop 10
            // and three rows 40 high, the content ends at 130.
            var startingY = paddingTop;
            foreach (var v in this.propertyViews)
            {
                var size = v.getMinimumSize();
                var dY = size.Y;
                var dX = this.frame.Width;
                v.frame = new(0, startingY, dX, dY);
                startingY += dY;
            }
            // Extra space below the last row covers a margin, an extra-large row, and the bottom
            // safe-area inset when enableSafeArea is set.
            this.contentSize = new(
                this.frame.Width,
                startingY
                + Presentation.Current.Margin
                + Presentation.Current.XLargeRowHeight
                + (enableSafeArea ? UIFramework.Current.screenSafeAreaInsets.bottom : 0)
            );
            // The background view spans the whole scrollable content, so its fill and brackets
            // scroll with the rows.
            backgroundView.frame = rectangle.atLocationWithSize(Vector.dim2, nativeView.contentSize);
        }

        private void paintBackgroundView(IGraphics g)
        {
            // The panel colour starts below paddingTop, and a separator line is drawn along that
            // edge.
            g.FillRectangle(ShafterPresentation.Current.applicationPanelBackground.asBrush(), 0, paddingTop, backgroundView.frame.Width, backgroundView.frame.Height - paddingTop);
            var r = this.frame.OfSameSize();
            g.DrawLine(ShafterPresentation.Current.separatorPen, r.Left, paddingTop, r.Width, paddingTop);
            drawGrouper(g, x1pv, x2pv, "x-axis");
            drawGrouper(g, y1pv, y2pv, "y-axis");
            drawGrouper(g, z1pv, z2pv, "z-axis");
        }

        private void drawGrouper(IGraphics g, PropertyView? a, PropertyView? b, string label)
        {
            // A group with no shown rows gets no bracket; a group with one row gets a bracket
            // spanning only that row.
            if (a == null || b == null)
            {
                return;
            }
            var r1 = a.frame.Inset(a.padding);
            var r2 = b.frame.Inset(b.padding);
            // The bracket runs from the top of the first row's padded frame to the bottom of the
            // last, and each end is then pulled in by one inset.
            double x = Presentation.Current.Margin, y = r1.Y, h = r2.Bottom - r1.Top;
            double inset = Presentation.Current.fourScaled;
            y += inset;
            h -= 2 * inset;
            var settings = new label_settings()
            {
                Font = Presentation.Current.SmallFont,
                Foreground = colors.White,
                PaddingX = 8.0,
                PaddingY = 1.0,
                cornerRadius = Presentation.Current.CornerRadius,
            };
            var size = g.MeasureString(label, settings.Font);
            // The text runs upward along the bracket, and equal padding on each side centres it:
            // with h 120 and a text width of 40, each side gets 40.
            settings.textLine = new Vector(0, -1);
            settings.PaddingX = 0.5 * (h - size.Width);
            settings.cornerRadius = 0;
            settings.Border = null;
            settings.Background = ShafterPresentation.Current.white.shifted(-0.10).asBrush();
            settings.Foreground = theme.subtle.foreground;
            // The end bars are two text heights wide and a quarter text height thick, placed at
            // the top and bottom of the bracket.
            var eW = size.Height;
            var dW = 0.25 * eW;
            g.FillRectangle(settings.Background, x, y, 2 * eW, dW);
            g.FillRectangle(settings.Background, x, y + h - dW, 2 * eW, dW);
            // Anchored at the bottom-left, so the label area is h long and one text height thick.
            EngineeringDrawing.DrawLabel(g, label, new Vector(x, y + h), settings, new Vector(h, eW));
        }

        private HashSet<shape_property_key> getInteractiveProperties(ICrossSectionBindings ctrl)
        {
            // Joins the property keys of every binding into one set.
            return ctrl.getBindings().flatMap(a => a.propertyKeys).ToHashSet();
        }

        private void applyRowStyling()
        {
            var _theme = theme;
            foreach (var prop in propertyViews)
            {
                if (prop.StyleAsClickable)
                {
                    // Clickable rows use the selected style only when they are the tapped row,
                    // with its background at 80 percent alpha. All other rows use the plain theme
                    // style.
                    if (prop != selectedRow)
                    {
                        prop.NormalStyle = stylesheet.from(_theme.clickable);
                        prop.HighlightedStyle = stylesheet.from(_theme.highlighted);
                    }
                    else
                    {
                        prop.NormalStyle = stylesheet.from(_theme.selected);
                        prop.NormalStyle.BackgroundColor = prop.NormalStyle.BackgroundColor?.modulateAlpha(0.80);
                        prop.HighlightedStyle = stylesheet.from(_theme.selectedHighlighted);
                    }
                }
                else
                {
                    prop.NormalStyle = stylesheet.from(_theme.none);
                }
                // Each row redraws only if its style actually changed.
                prop.invalidateIfStyleChanged();
            }
        }
    }
}
