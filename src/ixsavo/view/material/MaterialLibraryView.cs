/*
 * Shows a searchable, category-filtered list of library materials, with a summary panel that
 * slides over it, plus the row type, list view and property scroll view behind that screen. Search
 * text and category buttons both go through MaterialLibraryView._runSearch, which queues a
 * MaterialListView.setFilter call on a throttle. setFilter narrows the full source array built
 * once in create and pushes the result back into the list. Tapping a row binds it into the summary
 * view and animates the summary in, and the summary's select action is forwarded through
 * onMaterialSelected. userContext and controller must be assigned before create runs, because
 * create hands them to the child views. MaterialContentView formats one material's properties into
 * stacked labels in the user's preferred units.
 */
using System;
using System.Linq;
using beamer.model.material;
using beamer.view.min.labels;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.config;
using jalrofen.core.config;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util.collections;
using jalrofen.utils;
using jalrofen.vectors;
using jalrofen.view;
using ixtaro.drawing.structuredtext;
using ixtaro.numerics;
using ixsavo.model.design;
using ixsavo.model.material;
using ixsavo.view.components;
using ixsavo.view.crosssections.summary;
using ixsavo.view.material.summary;
using ixsavo.view.min.labels;

namespace ixsavo.view.material
{
    /// <summary>
    /// The Material Library view has a list of materials with a search box and category filters at the top. Tapping a material shows its summary.
    /// </summary>
    internal class MaterialLibraryView : PortableGroupView
    {
        /// <summary>
        /// Each filter request from _runSearch is pushed into this throttle, which is set up with a
        /// 400 sleep period. Typed changes go through that period, while category taps ask the
        /// throttle to run the request immediately.
        /// </summary>
        private readonly QueuingCallbackThrottle searchQueue = QueuingCallbackThrottle.createQueueOne("material-library-search-queue").withSleepPeriod(400);
        public SimpleNavigationTopToolbar toolbar;
        private PortableSearchBar searchBar;
        public MaterialListView materialListView;
        private MaterialSummaryView summaryView;
        /// <summary>
        /// Raised with the row that the summary view reports when its select action fires. If
        /// nothing is assigned, the selection is silently dropped.
        /// </summary>
        public Action<material_list_view_row>? onMaterialSelected;
        /// <summary>
        /// layoutSummaryView reads this flag to decide where TransitionAnimation places the
        /// summary. Only the show and hide animation callbacks change it.
        /// </summary>
        private bool showingSummaryView;
        /// <summary>
        /// Holds the latest search text. It stays null until the search bar first reports a change,
        /// and setFilter treats a null string as matching every row.
        /// </summary>
        private string? stringFilter;
        /// <summary>
        /// Holds the enum's default value until setCategory runs. It drives both the button
        /// highlight in style and the category test in setFilter.
        /// </summary>
        private material_category_filter categoryFilter;
        private LabelButtonUIViewEx steelButton {get;set;}
        private LabelButtonUIViewEx woodButton {get;set;}
        private LabelButtonUIViewEx otherButton {get;set;}
        public material_activity_context context {get;set;}
        public user_context? userContext {get;set;}
        public MaterialLibraryController? controller {get;set;}
        /// <summary>
        /// When true, the view drops its own safe-area insets, uses a custom back caption and hides
        /// the settings button.
        /// </summary>
        public bool embedded {get;set;}
        public bool isFrameBeam {get;set;}
        private double buttonPadding => jalrofen.app.Presentation.Current.MarginThird;
        private theme theme {get;set;} = jalrofen.app.Presentation.Current.lightThemeAlpha;
        /// <summary>
        /// Layout applies only the left and right sides of these insets. Top and bottom are never
        /// read in this class.
        /// </summary>
        private Padding safeInsets {
            get { 
                if (this.embedded) 
                    return new Padding(); //defer to safe insets provided by the outer view
                else
                    return UIFramework.Current.screenSafeAreaInsets; //insets for this view exclusively.
            }
        }

        /// <summary>
        /// Builds every child view. controller and userContext are passed on with null-forgiving
        /// operators, so both must already be assigned when create runs.
        /// </summary>
        public override void create()
        {
            base.create();
            this.toolbar = new SimpleNavigationTopToolbar
            {
                backButtonCaptionOverride =  this.embedded ? "\uF054" : null
            };
            this.steelButton = new LabelButtonUIViewEx {Caption = nl.strings / ixtaro.strings.deflection_materials.steel, padding=new Padding(this.buttonPadding)};
            this.woodButton = new LabelButtonUIViewEx {Caption = nl.strings / ixtaro.strings.deflection_materials.wood, padding=new Padding(this.buttonPadding) };
            this.otherButton = new LabelButtonUIViewEx {Caption = nl.strings / ixtaro.strings.deflection_materials.other, padding=new Padding(this.buttonPadding) };
            this.searchBar = new PortableSearchBar { foregroundColor = this.theme.none.foreground, placeholderColor = this.theme.subtle.foreground, placeholderText = NLStrings.Current[ixtaro.strings.app_ctas.search_cta].toLocalized() };
            this.materialListView = new MaterialListView {context = this.context, userContext=this.userContext! /* userContext will always be set at this point*/ };
            this.materialListView.controller = this.controller!; // controller will always be initialized at this point
            this.summaryView = new MaterialSummaryView { embedded = this.embedded, controller = this.controller! }; // controller will always be initialized at this point

            // The summary view is added after the list. In layout it takes the whole safe area,
            // while the list starts below the buttons.
            this.addSubviews(this.toolbar, this.steelButton, this.woodButton, this.otherButton, this.searchBar, this.materialListView,
                             this.summaryView);
        }

        /// <summary>
        /// Highlights only the button that matches categoryFilter. setCategory calls style again,
        /// so the highlight follows every category change.
        /// </summary>
        public override void style()
        {
            base.style();
            var t = this.theme; 

            this.steelButton.style(t, isSelected: this.categoryFilter == material_category_filter.steel);
            this.woodButton.style(t, isSelected: this.categoryFilter == material_category_filter.wood);
            this.otherButton.style(t, isSelected: this.categoryFilter == material_category_filter.other);

            this.summaryView.backgroundColor = this.backgroundColor;
        }

        /// <summary>
        /// Every handler set here is cleared in unwireEvents, so any handler added here needs a
        /// matching reset there.
        /// </summary>
        public override void wireEvents()
        {
            base.wireEvents();

            this.searchBar.searchTextChanged = this.onSearchTermChanged;
            this.steelButton.Action = (a) => this.onCategoryClick(material_category_filter.steel);
            this.woodButton.Action = (a) => this.onCategoryClick(material_category_filter.wood);
            this.otherButton.Action = (a) => this.onCategoryClick(material_category_filter.other);

            // The tapped row is bound into the summary before the show animation starts, so the
            // panel already holds that row's data when it appears.
            this.materialListView.onRowClicked = (sender, row) =>
            {
                this.summaryView.receiveProps(row);
                this.showSummaryView();
            };

            this.summaryView.onCloseClick = this.hideSummaryView;
            // Forwards the summary's selection to onMaterialSelected, which may be unset.
            this.summaryView.onSelectClick = (model) => this.onMaterialSelected?.Invoke(model);
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            this.searchBar.searchTextChanged = null;
            this.steelButton.Action = null;
            this.woodButton.Action = null;
            this.otherButton.Action = null;

            this.materialListView.onRowClicked = null;


            this.summaryView.onCloseClick = null;
            this.summaryView.onSelectClick = null;
        }


        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            // Layout works in local coordinates and insets only horizontally. The toolbar takes
            // its own minimum height at the top.
            var bounds = frame.OfSameSize();
            var safeBounds = bounds.Inset(new Padding { left = this.safeInsets.left, right = this.safeInsets.right });

            var rowHeight = jalrofen.app.Presentation.Current.RowHeight;
            var toolbarHeight = this.toolbar.getMinimumSize().Y;
            this.toolbar.frame = new rectangle(safeBounds.Left, safeBounds.Top, safeBounds.Width, toolbarHeight);
            // enableSettingsButton must be assigned before searchBarLeftInset reads it further
            // down. Otherwise the search bar width would follow the value left over from the
            // previous layout.
            this.toolbar.enableSettingsButton = !this.isFrameBeam && !this.embedded;  //Don't show the settings button on the Material Library while editing beam spans; settings has nothing to do with beam spans. Editing the beam spans without the settings menu ensures there is no confusion in regards to how to return to the main edit interface.

            var toolbarBottom = this.toolbar.frame.Bottom;

            //buttons displaying steel, wood, and "other" as filters.
            var doublePadding = this.buttonPadding;
            // Both side paddings equal buttonPadding, and the three buttons split the rest evenly.
            // With a 320 wide safe area and padding 10, each button is (320 - 10 - 10) / 3 = 100
            // wide, placed at +10, +110 and +210, ending 10 short of the right edge.
            var priorMargin = this.buttonPadding;
            var sideControlWidth = (safeBounds.Width - priorMargin - doublePadding) / 3;
            // The buttons sit directly under the toolbar at three quarters of a row height (33 for
            // a 44 row), and the list starts where they end.
            var controlHeight = 0.75 * rowHeight;
            var buttonsBottom = toolbarBottom + controlHeight;
            this.steelButton.frame = new rectangle(safeBounds.Left + priorMargin, toolbarBottom, sideControlWidth, controlHeight);
            this.woodButton.frame = new rectangle(safeBounds.Left + priorMargin + sideControlWidth, toolbarBottom, sideControlWidth, controlHeight);
            this.otherButton.frame = new rectangle(safeBounds.Left + priorMargin + 2 * sideControlWidth, toolbarBottom, sideControlWidth, controlHeight);

            //search bar
            var toolbarFrame = this.toolbar.frame;
            // controlInset is half the difference between the large button size and a row height.
            // The search bar's top is measured up from the toolbar's bottom edge by one row plus
            // this inset, rather than down from the toolbar's top.
            var controlInset = 0.5*(jalrofen.app.Presentation.Current.LargeButtonSize - jalrofen.app.Presentation.Current.RowHeight);
        
            var searchBarInset = jalrofen.app.Presentation.Current.RowHeight + jalrofen.app.Presentation.Current.ButtonScreenMargin;
            // The left side always reserves a row plus the screen margin, and the right side
            // reserves the same only while settings is shown. With width 320, row 44 and margin 8,
            // the bar is 320 - 52 - 52 = 216 wide with settings and 320 - 52 - 8 = 260 without.
            // All four values are rounded to whole units.
            var searchBarLeftInset = this.toolbar.enableSettingsButton ? jalrofen.app.Presentation.Current.RowHeight + jalrofen.app.Presentation.Current.ButtonScreenMargin : jalrofen.app.Presentation.Current.ButtonScreenMargin; //allow a little more margin if the settings (gears) button is visible.
            this.searchBar.frame = new rectangle(Math.Round(toolbarFrame.Left + searchBarInset), Math.Round((toolbarFrame.Bottom - rowHeight - controlInset)), Math.Round(toolbarFrame.Width - searchBarInset - searchBarLeftInset), jalrofen.app.Presentation.Current.RowHeight);

            //List
            this.materialListView.frame = new rectangle(safeBounds.Left, buttonsBottom, safeBounds.Width, safeBounds.Bottom - buttonsBottom); 

            // The summary is laid out last, through the same helper the animations use, so a
            // resize keeps it at its current shown or hidden position.
            this.layoutSummaryView();
        }


        /// <summary>
        /// Gives the summary the full horizontally inset area and lets TransitionAnimation place it
        /// according to showingSummaryView. It is called from LayoutSubviews and from both
        /// animation callbacks.
        /// </summary>
        private void layoutSummaryView()
        {
            var bounds = this.frame.OfSameSize();
            var safeBounds = bounds.Inset(new Padding { left = this.safeInsets.left, right = this.safeInsets.right });

            this.summaryView.frame = safeBounds;
            TransitionAnimation.layout(this.showingSummaryView, this.summaryView);
        }

        /// <summary>
        /// Only stores the text and queues a search without forcing it, so typing goes through the
        /// throttle's sleep period.
        /// </summary>
        private void onSearchTermChanged(string filter)
        {
            this.stringFilter = filter;
            this._runSearch();
        }

        /// <summary>
        /// A category tap sets the filter, restyles the buttons and then forces the search to run
        /// immediately.
        /// </summary>
        private void onCategoryClick(material_category_filter filter)
        {
            this.setCategory(filter);
            this._runSearch(true);
        }

        private void setCategory(material_category_filter filter)
        {
            this.categoryFilter = filter;
            style();
        }

        /// <summary>
        /// The filter values are copied into locals before queuing, so the queued call uses the
        /// values current at push time, not whatever the fields hold when it runs. A null search
        /// string is passed through unchanged, and setFilter then matches every row.
        /// </summary>
        private void _runSearch(bool forceImmediate = false)
        {
            var _category = this.categoryFilter;
            var _string = this.stringFilter;
            this.searchQueue.push(()=>
            {
                this.materialListView.setFilter(_category, _string!);
            }, forceImmediate);
        }

        /// <summary>
        /// If the context's material resolves, this preselects its category, forces a search so the
        /// list shows that category, and then asks the list to scroll to the material's row. It
        /// reads materialListView.context, so receiveProps must have set that context first for the
        /// right material to be targeted.
        /// </summary>
        public void initializeView()
        {
            var category = client.MaterialClient.maybeGetById(this.materialListView.context.materialId)?.category;
            if (category != null)
                this.setCategory(FilterUtils.getCategoryFilter(category));
            
            this._runSearch(true);

            var materialId = this.materialListView.context.materialId;
            if (materialId != null)
                this.materialListView.scrollToRow(materialId, false);
        }

        /// <summary>
        /// The flag is set and layout rerun inside the animation callback, so the summary's resting
        /// position changes only when TransitionAnimation calls back.
        /// </summary>
        private void showSummaryView()
        {
            TransitionAnimation.animateIn(this.summaryView, () =>
            {
                this.showingSummaryView = true;
                this.layoutSummaryView();
            });
        }

        /// <summary>
        /// Mirrors showSummaryView: clearing the flag inside the callback moves the summary to its
        /// hidden layout.
        /// </summary>
        private void hideSummaryView()
        {
            TransitionAnimation.animateOut(() =>
            {
                this.showingSummaryView = false;
                this.layoutSummaryView();
            });
        }

        /// <summary>
        /// Replaces the list's context. That changes which row configureCell marks as selected, and
        /// which material initializeView preselects and scrolls to.
        /// </summary>
        public void receiveProps((string beamId, string targetId) designId, string? materialId)
        {
            this.materialListView.receiveProps(designId, materialId);
            this.summaryView.reapplyProps(); //props will generally not be relevant to this object if this code is reached; may not need to reapply anything. We primarily reach this code because the LibraryView is "receiving props" as it's being displayed as an result of a back-navigation from another view.
        }
    }

    /// <summary>
    /// One list entry. label holds the joined searchable text that setFilter matches and that cells
    /// display.
    /// </summary>
    internal struct material_list_view_row
    {
        public material_db_record record { get; set; }
        public string label { get; set; }
        /// <summary>
        /// Raw category key. setFilter maps it through FilterUtils and compares the result with the
        /// chosen category, and it is dereferenced there without a null check.
        /// </summary>
        public string? categoryKey { get; set; }
        public string? categoryLabel { get; set; }
        /// <summary>
        /// Localized species text, or null when the record has no species key. setFilter searches
        /// it.
        /// </summary>
        public string? speciesLabel { get; set; }
        /// <summary>
        /// Localized grading-type text, or null when the record has none. setFilter searches it.
        /// </summary>
        public string? gradeLabel { get; set; }
        /// <summary>
        /// Set from MaterialClient.isADefault and passed on to the cell.
        /// </summary>
        public bool? isADefault { get; set; }
    }

    /// <summary>
    /// Sections are keyed by country, category, species key and grading type. data holds every
    /// material, and filteredData, once assigned, holds the subset that is shown.
    /// </summary>
    internal class MaterialListView : PortableListView<(string country,string category,string? species, string? gradingType), material_list_view_row>
    {
        private ((string country, string category, string? species, string? gradingType) key, string label, material_list_view_row row)[] data;
        /// <summary>
        /// Stays null until the first setFilter call. Until then, updateView shows the unfiltered
        /// data.
        /// </summary>
        private ((string country, string category, string? species, string? gradingType) key, string label, material_list_view_row row)[]? filteredData;
        public color headerBackgroundColor {get;set;}
        public material_activity_context context {get;set;}
        public user_context? userContext {get;set;}
        public MaterialLibraryController? controller {get;set;}

        public override void create()
        {
            base.create();
            // The full source is fetched once, at creation. Later filters only narrow this array
            // and never refetch.
            this.data = createSource();
        }

        public override void wireEvents()
        {
            base.wireEvents();

            // Each header gets the key's country and category as they are. The species and
            // grading-type keys are localized here, because the key keeps them unlocalized.
            this.HeaderGenerator = (key) => new MaterialSectionHeader {country = key.country, category = key.category, species = key.species != null ? NLStrings.Current.tryKeyToLocalized(key.species) : null, gradingType = key.gradingType != null ? NLStrings.Current.tryKeyToLocalized(key.gradingType) : null, backgroundColor = this.headerBackgroundColor };
            this.CreateCell = (sender, entry) => new MaterialCell();
            this.UpdateCell = (cell,value,row) => this.configureCell(cell, value, row);
        }

        public override void unwireEvents()
        {
            base.unwireEvents();

            // Clears the three delegates set in wireEvents, mirroring that method.
            this.HeaderGenerator = default!;
            this.CreateCell = default!;
            this.UpdateCell = default!;
        }

        public void receiveProps((string beamId, string targetId) designId, string? materialId)
        {
            this.context = new material_activity_context { designId = designId, materialId = materialId };
        }

        /// <summary>
        /// Shows the filtered rows when a filter has been applied and all rows otherwise.
        /// resetScroll is passed straight through to setSource.
        /// </summary>
        public void updateView(bool resetScroll)
        {
            this.setSource(this.filteredData ?? this.data, resetScroll);
        }

        /// <summary>
        /// Binds the cheap fields at once and resolves units and notation on the calling thread. It
        /// then evaluates the material in a separate task and applies the strength values on the
        /// main thread. It returns whether the row is the context's current material.
        /// </summary>
        private bool configureCell(IPortableStrongReferenceView _cell, material_list_view_row value, int row)
        {
            var mcell = ((MaterialCell)_cell);
            var isSelected = this.context.materialId == value.record.id;

            mcell.receiveProps(value.record.id, value.label, isSelected, value.isADefault);

            // The design, frame and display format are read before the task starts, so the
            // background work only evaluates the record.
            var design = this.controller!.getDesign();
            var frameModel = this.controller!.maybeGetFrame();
            var format = MaterialLibraryController.getFormat(design, frameModel);
            var units = format.Item1;
            var notation = format.Item2;

            TaskUtils.separateTask( () =>
            {
                //the cell may have been reused for another row in the meantime
                if (mcell.id != value.record.id)
                    return;

                // The evaluation yields the effective material, its strength lookup and
                // percentages, which are all handed to the cell together.
                var evaluation = this.controller!.evaluateMaterial(value.record);
                var effectiveMaterial = evaluation.Item1;
                var strength = evaluation.Item2;
                var percentages = evaluation.Item3;

                UIFramework.Current.runOnMainThreadAsync(()=>
                {
                    // Checked again after evaluation, because the cell can be rebound while the
                    // task runs. Results for a different record are dropped.
                    if (mcell.id != value.record.id)
                        return;
                    mcell.receiveProps(effectiveMaterial, strength, percentages, units, notation);
                });
            });

            return isSelected;
        }

        /// <summary>
        /// Maps each listed material to its section key, its id and its row. The country is
        /// dereferenced without a null check.
        /// </summary>
        private static ((string country, string category, string? species, string? gradingType) key, string id, material_list_view_row row)[] createSource()
        {
            var source = client.CrossSectionApi.listMaterials()
                                               .map(a => 
                                               {
                                                   var option = a;
                                                   var label = MaterialLabel.maybeNonRedundantName(option);
                                                   // Joins the name, standard code, grade (the grade
                                                   // code, or the localized grade key when there is no
                                                   // code) and species combination, skipping nulls. For
                                                   // example, a name, code and grade with no species
                                                   // give "name - code - grade".
                                                   var searchableText = string.Join(" - ", new string?[] { label, option.standardCode, option.gradeCode ?? (option.gradeKey != null ? NLStrings.Current.tryKeyToLocalized(option.gradeKey) : null), option.speciesCombination }.notNull());
                                                   var categoryLabel = MaterialCategoryLabel.toShortCategoryName( a.category );
                                                   var species = a.speciesKey != null ? NLStrings.Current.tryKeyToLocalized(a.speciesKey) : null;
                                                   var gradingType = a.gradingType != null ? NLStrings.Current.tryKeyToLocalized(a.gradingType) : null;
                                                   // The key keeps the raw species and grading-type
                                                   // keys for grouping, while the row carries their
                                                   // localized text for searching.
                                                   return ( key:(a.country!,a.category,a.speciesKey,a.gradingType), id: a.id, row: new material_list_view_row {record = a, label=searchableText, categoryKey =a.category, categoryLabel = categoryLabel, speciesLabel=species, gradeLabel=gradingType, isADefault=client.MaterialClient.isADefault(a) } );
                                               })
                                               .toArray();

            return source;
        }


        /// <summary>
        /// Lowercases the search text and splits it on spaces, dropping empty pieces, so "  Steel
        /// A36 " becomes ["steel", "a36"]. A row passes when every token appears in at least one of
        /// its label, category, species, grade or country text, and its category maps to the chosen
        /// filter. A null string skips the text test, and a blank one yields no tokens, for which
        /// All is true.
        /// </summary>
        public void setFilter(material_category_filter categoryFilter, string rawSearchString)
        {
            var tokens = rawSearchString?.ToLower().Trim().Split(" ").map(a => a.Trim()).filter(a => a != "").toArray();
            this.filteredData = this.data.filter(_ =>
            {
                var searchMatch = tokens == null || tokens.All(s => _.row.label.ToLower().Contains(s) || _.row.categoryLabel?.ToLower().Contains(s) == true ||_.row.speciesLabel?.ToLower().Contains(s) == true || _.row.gradeLabel?.ToLower().Contains(s) == true || _.row.record.country?.ToLower().Contains(s) == true);
                var categoryMatch = categoryFilter == FilterUtils.getCategoryFilter(_.row.categoryKey!);
                return searchMatch && categoryMatch;
            }).toArray();
            // Passes true so the list resets its scroll for each new result set.
            this.updateView(true);
        }
    }

}

namespace ixsavo.view.material.summary
{
    /// <summary>
    /// Vertically scrollable list of the properties of a material.
    /// </summary>
    internal class MaterialContentView : PortableVerticalScrollView
    {
        private DesignationNamePropertyView name;
        private DetailsPropertyView elasticModulus, shearModulus, weightDensity, yieldStrength, minimumTensileStrength, shearStrength, maxFiberStrengthPositive, maxFiberStrengthNegative, maxFiberStrengthYY;
        /// <summary>
        /// Fixed top-to-bottom display order. create adds these views as subviews, and
        /// LayoutSubviews stacks them in this order.
        /// </summary>
        private IPortableView[] children = Array.Empty<IPortableView>();

        public override void create()
        {
            base.create();
            this.name = new DesignationNamePropertyView { IsBold = true };
            this.elasticModulus = new DetailsPropertyView { symbol = new SubscriptedText { Text = "E" }, description = nl.strings / ixtaro.strings.deflection_labels.elastic_modulus, IsBold = true};
            this.shearModulus = new DetailsPropertyView { symbol = new SubscriptedText { Text = "G" }, description = nl.strings / ixtaro.strings.deflection_labels.shear_modulus };
            this.weightDensity = new DetailsPropertyView { symbol = new SubscriptedText { Text = nl.strings / ixtaro.strings.deflection_symbols.density_symbol }, description = nl.strings / ixtaro.strings.deflection_labels.density };

            this.yieldStrength = new DetailsPropertyView { symbol = new SubscriptedText { Text = "F", Subscript="y" }, description = nl.strings / ixtaro.strings.deflection_labels.yield_strength , IsBold = true};
            this.minimumTensileStrength = new DetailsPropertyView { symbol = new SubscriptedText { Text = "F", Subscript="u" }, description = nl.strings / ixtaro.strings.deflection_labels.ultimate_tensile_strength };

            this.shearStrength = new DetailsPropertyView { symbol = new SubscriptedText { Text = "τ", Subscript = "a" }, description = nl.strings / ixtaro.strings.deflection_labels.shear_strength };
            this.maxFiberStrengthPositive = new DetailsPropertyView { symbol = new SubscriptedText { Text = "F", Subscript = "b", Superscript = "+" }, description = nl.strings / ixtaro.strings.deflection_labels.extreme_fiber_strength + " (" + nl.strings / ixtaro.strings.deflection_labels.positive_bending + ")" };
            this.maxFiberStrengthNegative = new DetailsPropertyView { symbol = new SubscriptedText { Text = "F", Subscript = "b", Superscript = "-" }, description = nl.strings / ixtaro.strings.deflection_labels.extreme_fiber_strength + " (" + nl.strings / ixtaro.strings.deflection_labels.negative_bending + ")" };
            this.maxFiberStrengthYY = new DetailsPropertyView { symbol = new SubscriptedText { Text = "F", Subscript = "b", Superscript = "y-y" }, description = nl.strings / ixtaro.strings.deflection_labels.extreme_fiber_strength + " (" + nl.strings / ixtaro.strings.deflection_labels.parallel_to_laminations + ")" };

            this.children = new IPortableView[] { this.name, this.elasticModulus, this.shearModulus, this.weightDensity, this.yieldStrength, this.minimumTensileStrength, this.shearStrength,this.maxFiberStrengthPositive,this.maxFiberStrengthNegative,this.maxFiberStrengthYY};

            this.addSubviews(this.children);
        }

        /// <summary>
        /// Stacks the children from the top of renderFrame, then sets contentSize to their total
        /// height plus vertical padding. That lets scrolling reach every row whatever the view's
        /// own height.
        /// </summary>
        public override void LayoutSubviews()
        {
            base.LayoutSubviews();

            var frame = this.renderFrame; 

            var origin = Vector.ofValues(0, frame.Top);
            var size = VerticalStackLayout.layout(this.children, origin, frame.Width); //padding and margins of the children are elided here for simplicity.
            
            this.contentSize = Vector.ofValues(this.frame.Width, origin.Y + size.Y + this.padding.Vertical); //request sufficiently tall to hold our content, regardless of the resulting frame's height.
        }

        /// <summary>
        /// Item1 is the record, Item2 the strength lookup that supplies the fiber strengths, and
        /// Item3 the model that supplies the moduli, density and other strengths.
        /// </summary>
        public void receiveProps((material_db_record, material_strength_lookup, material_model) model, LightweightUserUnitsFacade units, number_display_formatting notation)
        {
            // A missing value hides its row and blanks the caption. A present value is formatted
            // in the user's preferred units for the given semantic, and zero shows as empty.
            void bind (DetailsPropertyView label, value_with_units? value, string semantic)
            {
                label.hide = !value.HasValue;
                label.caption =  value.HasValue ? DisplayUtils.valueInPreferredUnits(value!.Value, semantic, units, notation, emptyIfZero: true, useShortPrefix: false) : "";
            }

            bind(this.elasticModulus, model.Item3.elasticModulus, "pressure");
            bind(this.shearModulus, model.Item3.shearModulus, "pressure");
            bind(this.weightDensity, model.Item3.weightDensity, "mass_volume_density");
            bind(this.yieldStrength, model.Item3.yieldStrength, "pressure");
            bind(this.minimumTensileStrength, model.Item3.minimumTensileStrength, "pressure");
            bind(this.shearStrength, model.Item3.shearStrength, "pressure");
            bind(this.maxFiberStrengthPositive, model.Item2.fiberStrength?.materialExtremeFiberStress?.Item1, "pressure" );
            bind(this.maxFiberStrengthNegative, model.Item2.fiberStrength?.materialExtremeFiberStressNegative?.Item1, "pressure");
            bind(this.maxFiberStrengthYY, model.Item2.fiberStrength?.materialExtremeFiberStressYY?.Item1, "pressure");
            // When a negative-bending fiber stress exists, the positive row keeps its
            // positive-bending suffix and "+" superscript. Otherwise both are dropped, overwriting
            // the suffixed label set in create.
            var makeNegativeStressApplicable = model.Item2.fiberStrength?.materialExtremeFiberStressNegative != null; 
            
            this.maxFiberStrengthPositive.description =  makeNegativeStressApplicable ? nl.strings / ixtaro.strings.deflection_labels.extreme_fiber_strength + " (" + nl.strings / ixtaro.strings.deflection_labels.positive_bending + ")" : nl.strings / ixtaro.strings.deflection_labels.extreme_fiber_strength;
            (this.maxFiberStrengthPositive.symbol as SubscriptedText)!.Superscript = makeNegativeStressApplicable ? "+" : "";

            (string hollerithCode, string nameSummary) = MaterialLabel.getMaterialDesignation(model.Item1, jalrofen.app.App.Current.mobileApp.userContext);
            // The designation fills the name row, with the country in upper case shown in the box
            // and a box color chosen from the category.
            this.name.caption = hollerithCode;
            this.name.description = nameSummary;
            this.name.boxText = model.Item1.country?.ToUpper();
            this.name.boxColor = beamer.view.drawing.MaterialRenderUtils.suggestedColorForShapeInfo(model.Item1.category);
            // The view is redrawn and laid out again after all bindings, because bind may have
            // hidden or shown rows.
            this.invalidateThisAndChildren();
            this.relayout();
        }
    }
}
