/*
 * Shows a horizontally scrolling row of template cards for starting a new design. create builds
 * the cards once: frame templates come first and appear only for premium users, then beam
 * templates follow, and all are added as subviews. wireEvents gives each card an action that calls
 * its factory and passes the new model to onNewCardClicked or onNewFrameCardClicked. Those
 * callbacks must therefore be set before wireEvents runs, and unwireEvents clears the actions.
 * LayoutSubviews sizes each card from the view's height and stacks the cards left to right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using frame.model.file;
using frame.view.client;
using frame.view.home;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.util.collections;
using jalrofen.vectors;
using jalrofen.view;
using ixsavo.model.design;
using ixsavo.view.beam;
using ixsavo.view.client;
using ixsavo.view.design.editor;

namespace ixsavo.view.home
{
  internal class BeamTemplatesView : PortableHorizontalScrollView
  {
    /// <summary>
    /// Filled by populateAllCards during create, so wireEvents and LayoutSubviews depend on create
    /// having run first.
    /// </summary>
    private PortableButton[] cards;

    public user_context userContext { get; set; }

    private double cardPadding => Presentation.Current.TinyMargin;

    public Action<BeamAnalysisModel> onNewCardClicked { get; set; }

    public Action<FrameDesignFile> onNewFrameCardClicked { get; set; }

    public override void create()
    {
      base.create();
      this.populateAllCards();
    }

    public override void wireEvents()
    {
      base.wireEvents();
      foreach (PortableButton card in this.cards)
      {
        if (card is BeamTemplateCard beamCard)
          card.Action = (Action<IPortableView>) (_ => this.onNewCardClicked(beamCard._modelFactory()));
        if (card is FrameTemplateCard frameCard)
          card.Action = (Action<IPortableView>) (_ => this.onNewFrameCardClicked(frameCard._modelFactory()));
      }
    }

    public override void unwireEvents()
    {
      base.unwireEvents();
      foreach (PortableButton card in this.cards)
        card.Action = (Action<IPortableView>) null;
    }

    public override void LayoutSubviews()
    {
      base.LayoutSubviews();
      rectangle frame = this.frame;
      // Card widths scale with height but are capped at 80% of the width. For example, height 100
      // and width 300 give frame cards 150 and beam cards 200, while width 150 makes both 120.
      double frameCardWidth = Math.Min(1.5 * frame.Height, 0.8 * frame.Width);
      double beamCardWidth = Math.Min(2.0 * frame.Height, 0.8 * frame.Width);
      foreach (PortableButton card in this.cards)
      {
        PortableButton c = card;
        // Only the width is chosen here. The height is left at 0, and the stack layout below is
        // given the frame height.
        c.desiredSize = Vector.ofValues(c is FrameTemplateCard ? frameCardWidth : beamCardWidth, 0.0);
      }
      Vector vector = new HorizontalStackLayout().layout(((IEnumerable<PortableButton>) this.cards).Select<PortableButton, IPortableView>((Func<PortableButton, IPortableView>) (c => (IPortableView) c)), (Vector) (this.cardPadding, 0.0), frame.Height);
      // The scrollable width adds one extra cardPadding to the width reported by the stack layout.
      this.nativeView.contentSize = Vector.ofValues(this.cardPadding + vector.X, vector.Y);
    }

    private void populateAllCards()
    {
      // Each beam template factory becomes one card, and setDesignModel builds its preview
      // immediately.
      PortableButton[] beamCards = ((IEnumerable<Func<BeamAnalysisModel>>) DesignFileClient.createTemplates()).Select<Func<BeamAnalysisModel>, PortableButton>((Func<Func<BeamAnalysisModel>, PortableButton>) (modelFactory =>
      {
        BeamTemplateCard beamTemplateCard = new BeamTemplateCard()
        {
          userContext = this.userContext,
          focusContext = this.focusContext,
          padding = new Padding(this.cardPadding, this.cardPadding),
          beamView = {
            screenLoadHeight = (0.7 * Presentation.Current.RowHeight),
            stylesheet = BeamViewStyles.readonlyCreateNewCard
          }
        };
        beamTemplateCard.setDesignModel(modelFactory);
        return (PortableButton) beamTemplateCard;
      })).toArray<PortableButton>();
      // Frame templates arrive as pairs; only the factory in the second item is used. Non-premium
      // users get an empty array here.
      PortableButton[] frameCards = App.Current.isPremium ? ((IEnumerable<(string, Func<FrameDesignFile>)>) FrameDesignFileClient.createTemplates()).Select<(string, Func<FrameDesignFile>), PortableButton>((Func<(string, Func<FrameDesignFile>), PortableButton>) (modelFactory =>
      {
        FrameTemplateCard frameTemplateCard = new FrameTemplateCard()
        {
          focusContext = this.focusContext,
          padding = new Padding(this.cardPadding, this.cardPadding)
        };
        frameTemplateCard.setDesignModel(modelFactory.Item2);
        return (PortableButton) frameTemplateCard;
      })).toArray<PortableButton>() : Array.Empty<PortableButton>();
      // Frame cards are placed ahead of beam cards, and this order is also the on-screen order.
      this.cards = frameCards.Concat<PortableButton>((IEnumerable<PortableButton>) beamCards).ToArray<PortableButton>();
      this.addSubviews(((IEnumerable<PortableButton>) this.cards).Select<PortableButton, IPortableView>((Func<PortableButton, IPortableView>) (c => (IPortableView) c)).ToArray<IPortableView>());
    }
  }
}
