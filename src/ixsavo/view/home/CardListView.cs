/*
 * Lists saved designs as rows keyed by a (type, id) pair, under a header row of template cards for
 * creating new designs. wireEvents installs the header, cell creation and update, a swipe delete
 * action and a per-row options menu. Copy and delete, whether chosen from the swipe or from the
 * menu, both go through onHandleContextAction. That handler edits the native rows and calls onCopy
 * or onDelete. Creating from a template saves a new file, opens its editor and clears the shared
 * selection.
 */
using System;
using System.Threading.Tasks;
using jalrofen.app;
using jalrofen.apps.nls;
using jalrofen.drawing;
using jalrofen.system;
using jalrofen.util;
using jalrofen.utils;
using jalrofen.view;
using ixsavo.view.app;
using ixsavo.view.client;

namespace ixsavo.view.home
{
  internal class CardListView : PortableListView<string, (string type, string id)>
  {
    private DeleteFileMessageView deleteFileMessageView;
    /// <summary>
    /// Static, so every instance shares one selection. UpdateCell compares each row against it.
    /// </summary>
    public static (string type, string id)? selectedModelId = null;

    public user_context userContext { get; set; }

    public Action<(string type, string id)> onDelete { get; set; }

    public Func<(string type, string id), string> onCopy { get; set; }

    public override void create()
    {
      base.create();
      // Row and header heights come from the cell classes' own size values; footers get zero
      // height.
      this.nativeInit(() =>
      {
        this.nativeView.rowHeight = DesignCardCellView.minHeight;
        this.nativeView.sectionHeaderHeight = new double?(CreateNewDesignHeaderCell.desiredHeight);
        this.nativeView.sectionFooterHeight = new double?(0.0);
      });
      // The alert is built once here; wireEvents and unwireEvents pass through to it.
      this.deleteFileMessageView = new DeleteFileMessageView().create();
    }

    public override void wireEvents()
    {
      base.wireEvents();
      // The trash bitmap is redrawn on every wireEvents call.
      Bitmap bitmap = createTrashImage();
      this.HeaderGenerator = (Func<string, IPortableStrongReferenceView>) (_ => (IPortableStrongReferenceView) new CreateNewDesignHeaderCell()
      {
        userContext = this.userContext,
        focusContext = this.focusContext,
        onCreateNewTemplateClicked = new Action<ixsavo.model.design.BeamAnalysisModel>((Action<ixsavo.model.design.BeamAnalysisModel>) (model =>
        {
          // The template model is saved first so its new id can go into the editor context.
          ixsavo.model.design.BeamAnalysisModel analysisModel = DesignFileClient.saveNewBeamAnalyisisFile(model, this.userContext);
          object context = (object) new design.edit_design_context()
          {
            beamDesign = ("beam-analysis", analysisModel.id)
          };
          UIFrameworkUtils.leaveToController<design.DesignViewActivity>(context, this.focusContext, null);
          UserStory.newModelCard(this.userContext);
          // Clears the shared selection, so no existing row matches it in UpdateCell.
          CardListView.selectedModelId = new (string, string)?();
        })),
        onCreateNewFrameTemplateClicked = new Action<frame.model.file.FrameDesignFile>((model =>
        {
          // Frame templates follow the same steps: create the file, then open the frame editor
          // with its id.
          frame.model.file.FrameDesignFile designFile = global::frame.view.client.FrameDesignStoreClient.createNewFile(model, this.userContext);
          object context = (object) new frame.view.editor.view.edit_frame_design_context()
          {
            collection = "frame-design",
            frameDesignId = designFile.id
          };
          UIFrameworkUtils.leaveToController<frame.view.editor.view.FrameDesignViewActivity>(context, this.focusContext, null);
          UserStory.newModelCard(this.userContext);
          CardListView.selectedModelId = new (string, string)?();
        }))
      });
      this.CreateCell = (Func<PortableListView<string, (string type, string id)>, (string type, string id), IPortableStrongReferenceView>) ((_, __) => (IPortableStrongReferenceView) new DesignCardCellView()
      {
        userContext = this.userContext,
        onOptionsClicked = (Action<INativeView, (string type, string id)>) ((nativeView, rowData) => this.displayEllipsisMenu(nativeView, rowData))
      });
      this.UpdateCell = (Func<IPortableStrongReferenceView, (string type, string id), int, bool>) ((cellView, data, index) =>
      {
        // A load error for one cell is silenced. The cell then keeps the null render type set at
        // the start of setDesignModel, so it paints as a black card.
        ExceptionFlow.ui.silence((Action) (() => ((DesignCardCellView) cellView).setDesignModel(data)), "unexpected error caught", "clv-uc-94", null, false, null);
        (string, string)? selected = CardListView.selectedModelId;
        // Returns true only when both type and id match selectedModelId and the desktop workflow
        // is on.
        return selected.HasValue && data.type == selected.GetValueOrDefault().Item1 && data.id == selected.GetValueOrDefault().Item2 && ShafterPresentation.Current.useDesktopWorkflow;
      });
      this.contextHandlers = new ContextAction[1]
      {
        new ContextAction()
        {
          // The single swipe action. Its "delete" id matches the options menu key, so both reach
          // the same branch of onHandleContextAction.
          commandId = "delete",
          backgroundColor = new color?(LandaraPalette.LandaraRed),
          text = "",
          image = bitmap,
          isDelete = true
        }
      };
      this.handleContextAction = new Action<string, (string type, string id)>((command, data) => this.onHandleContextAction(command, data));
      this.deleteFileMessageView.wireEvents();
    }

    public override void unwireEvents()
    {
      base.unwireEvents();
      this.CreateCell = (Func<PortableListView<string, (string type, string id)>, (string type, string id), IPortableStrongReferenceView>) null;
      this.UpdateCell = (Func<IPortableStrongReferenceView, (string type, string id), int, bool>) null;
      this.contextHandlers = (ContextAction[]) null;
      this.handleContextAction = (Action<string, (string type, string id)>) null;
      this.deleteFileMessageView.unwireEvents();
    }

    /// <summary>
    /// Draws the trash glyph in white, centred in a square two row heights on a side. For example,
    /// a row height of 44 gives an 88 by 88 bitmap with the glyph at 44,44.
    /// </summary>
    private static Bitmap createTrashImage()
    {
      double rowHeight = Presentation.Current.RowHeight;
      double width = 2.0 * rowHeight;
      double height = 2.0 * rowHeight;
      Bitmap bitmap = IGInstance.current.CreateBitmap((int) width, (int) height);
      IGraphics graphics = IGInstance.current.CreateGraphics(bitmap);
      string trash = AppIcons.trash;
      Font xlargeFontAwesomeFont = Presentation.Current.XLargeFontAwesomeFont;
      Brush whiteBrush = colors.White.asBrush();
      double x = width / 2.0;
      double y = height / 2.0;
      graphics.DrawCenterCenterAlignedString(trash, xlargeFontAwesomeFont, whiteBrush, x, y);
      return bitmap;
    }

    private void displayEllipsisMenu(INativeView sourceView, (string type, string id) row)
    {
      // Offers copy and delete; the chosen key goes to the same handler as swipe actions, using
      // the row captured here.
      UIFramework.Current.showOptions(null, null, new (string, string)[2]
      {
        ("copy", NLStrings.Current[NLAppUI.copy].toLocalized()),
        ("delete", NLStrings.Current[NLAppUI.delete].toLocalized())
      }, true, sourceView, (Action<string>) (key => this.onHandleContextAction(key, row)));
    }

    private async Task onHandleContextAction(string commandId, (string type, string id) row)
    {
      string newRowId;
      switch (commandId)
      {
        case "delete":
          // Deletion goes ahead only when the alert returns the default dialog_message_response
          // value. Any other response leaves the row in place.
          if (await this.deleteFileMessageView.show() != default(dialog_message_response))
            break;
          // The native row is removed by its id before onDelete is told which (type, id) was
          // deleted.
          this.nativeView?.deleteRow(row.id);
          this.onDelete(row);
          break;
        case "copy":
          // onCopy returns the new id, which becomes both the row key and the id in the pair. The
          // copy keeps the source's type, is inserted at index 0, and the list scrolls to it.
          newRowId = this.onCopy(row);
          this.nativeView?.addRow(0, (newRowId, (row.type, newRowId)));
          this.nativeView?.scrollToTop();
          break;
      }
    }
  }
}
