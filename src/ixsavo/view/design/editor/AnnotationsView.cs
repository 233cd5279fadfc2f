/*
 * Shows a design's file name, last-updated date, title and description as a vertical stack, and
 * pushes title and description edits back to the controller. create builds the subviews (a plain
 * label in read-only mode, editable boxes otherwise), and style and wireEvents then depend on
 * which kind was built. onUpdateViewModel copies the model into the views and sets what is hidden.
 * LayoutSubviews stacks the visible rows top to bottom, and getMinimumSize adds up the same rows
 * to report a height.
 */
using System.Globalization;
using jalrofen.app;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.strings;
using jalrofen.apps.nls;
using jalrofen.utils;
using jalrofen.util;
using ixsavo.view.app;
using ixsavo.view.design.controller;

namespace ixsavo.view.design.editor
{
    class AnnotationsView : APortableView
    {
        public BeamDesignViewController controller { get; set; }

        /// <summary>
        /// Every colour in this view comes from the current presentation's light alpha theme.
        /// </summary>
        theme theme => Presentation.Current.lightThemeAlpha;

        LabelView titleView { get; set; }
        PortableTextView descriptionView { get; set; }
        PortableLabelView fileLabel { get; set; }
        PortableLabelView dateLabel { get; set; }

        /// <summary>
        /// Row heights scale with the presentation's RowHeight, so the whole stack grows and
        /// shrinks with it.
        /// </summary>
        double labelHeight => 0.5 * Presentation.Current.RowHeight;
        double titleHeight => 0.75 * Presentation.Current.RowHeight;
        double descriptionHeight => 1.5 * Presentation.Current.RowHeight;
        double spacing => Presentation.Current.Margin;

        /// <summary>
        /// A missing design gives empty text, so the view still fills and the hide rules below
        /// still apply.
        /// </summary>
        string title => controller.model.design?.title ?? "";
        string description => controller.model.design?.description ?? "";

        /// <summary>
        /// Title and description are hidden only when read-only and blank; in edit mode they stay
        /// visible so their placeholders show.
        /// </summary>
        bool hideTitle => controller.readOnlyMode && string.IsNullOrWhiteSpace(title);
        bool hideDescription => controller.readOnlyMode && string.IsNullOrWhiteSpace(description);
        bool hideFileName => controller.externalFile.maybeDisplayFileName() == null;

        public override void create()
        {
            base.create();
            // Read-only mode gets a plain label and edit mode a text box; the cast lets both arms
            // of the conditional share the LabelView type.
            titleView = controller.readOnlyMode ? new PortableLabelView { Font = Presentation.Current.XXLargeFont } : (LabelView)new PortableTextBox { Font = Presentation.Current.XXLargeFont, placeholder = nl.strings/ deflection_ui.title };
            descriptionView = new PortableTextView { Font = Presentation.Current.MediumFont, placeholder = nl.strings / deflection_ui.description, editable = !controller.readOnlyMode };
            fileLabel = new PortableLabelView { Font = Presentation.Current.SmallFont, TextColor=theme.subtle.foreground };
            dateLabel = new PortableLabelView { Font = Presentation.Current.SmallFont, TextColor = theme.subtle.foreground };

            addSubviews(titleView, descriptionView, fileLabel, dateLabel);
        }

        public override void style()
        {
            base.style();

            var theme = this.theme;

            titleView.TextColor = controller.readOnlyMode ? theme.none.foreground : theme.accent.foreground;
            descriptionView.TextColor = controller.readOnlyMode ? theme.none.foreground : theme.accent.foreground;

            // The cast holds because titleView is always built as a PortableTextBox when not in
            // read-only mode.
            if (!controller.readOnlyMode)
            {
                ((PortableTextBox)titleView).backgroundColor = ShafterPresentation.Current.editableLabelBackgroundAlpha;
                descriptionView.backgroundColor = ShafterPresentation.Current.editableLabelBackgroundAlpha;
            }

            if (titleView is PortableTextBox titleBox)
                titleBox.placeholderColor = theme.subtle.foreground.modulateAlpha(0.5);
            descriptionView.placeholderColor = theme.subtle.foreground.modulateAlpha(0.5);
        }

        public override void wireEvents()
        {
            base.wireEvents();

            if (titleView is PortableTextBox titleBox)
            {
                titleBox.onValueChanged = (value) =>
                {
                    controller.editController.handleTitleChanged(value);
                };
            }

            descriptionView.onValueChanged = (value) =>
            {
                controller.editController.handleDescriptionChanged(value);
            };

            // A timestamp change only refreshes the date and file labels, not the title or
            // description.
            controller.onTimestampUpdated = updateReadOnlyLabels;
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            if (titleView is PortableTextBox titleBox)
                titleBox.onValueChanged = null;

            descriptionView.onValueChanged = null;

            // Every handler set in wireEvents is cleared here.
            controller.onTimestampUpdated = null;
        }
        
        protected override void touchesEnded(touch_args args)
        {
            base.touchesEnded(args);
            // A touch that ends on this view, outside a focused text field, drops keyboard focus.
            UIFrameworkUtils.clearAllFocus();
        }

        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            var bounds = this.frame.OfSameSize();

            // The inset is a full Margin on the left and right but only MarginHalf on the top and
            // bottom.
            var insetFrame = bounds.Inset(Presentation.Current.Margin, Presentation.Current.MarginHalf);

            // cursorY moves down past each visible row; the date row is always placed and is
            // followed by one spacing gap.
            var cursorY = insetFrame.Top;
            if (!hideFileName)
            {
                fileLabel.frame = new rectangle(insetFrame.Left, cursorY, insetFrame.Width, labelHeight);
                cursorY += labelHeight;
            }

            dateLabel.frame = new rectangle(insetFrame.Left, cursorY, insetFrame.Width, labelHeight);
            cursorY += labelHeight + spacing;


            titleView.frame = new rectangle(insetFrame.Left, cursorY, insetFrame.Width, titleHeight);
            // A hidden title still gets a frame but does not move the cursor, so the description
            // takes its place.
            if (!titleView.hidden)
            {
                cursorY += titleHeight + spacing;
            }

            descriptionView.frame = new rectangle(insetFrame.Left, cursorY, insetFrame.Width, descriptionHeight);
        }

        public override Vector getMinimumSize()
        {
            // This mirrors the layout stack. With RowHeight 40 and Margin 10 and every row shown:
            // 10 + 20 + 20 + 10 + (30 + 10) + 60 + 10 = 170.
            return Vector.ofValues(0, 
                Presentation.Current.Margin +
                (hideFileName ? 0 : labelHeight) + labelHeight + spacing +
                (hideTitle ? 0 : titleHeight + spacing) +
                (hideDescription ? 0 : descriptionHeight) +
                Presentation.Current.Margin);
        }

        public override void onUpdateViewModel()
        {
            base.onUpdateViewModel();

            // Visibility is set here from the model, and LayoutSubviews then reads
            // titleView.hidden.
            titleView.Text = title;
            titleView.hidden = hideTitle;

            descriptionView.Text = description;
            descriptionView.hidden = hideDescription;

            updateReadOnlyLabels();
        }

        void updateReadOnlyLabels()
        {
            // A missing design or timestamp falls back to 0, and that value is still converted and
            // shown as a date.
            var updatedOn = TimestampService.utcDateTimeFromJavaTimestamp(controller.model.design?.updatedOn ?? 0);
            // The date is shown in the device's local time zone and formatted for the current
            // culture.
            dateLabel.Text = updatedOn.ToLocalTime().ToString(CultureInfo.CurrentCulture);
            var displayFileName = controller.externalFile.maybeDisplayFileName();
            fileLabel.Text = displayFileName ?? "";
            fileLabel.hidden = hideFileName;
        }
    }
}
