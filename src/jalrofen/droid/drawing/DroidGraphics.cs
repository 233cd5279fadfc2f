/*
 * Implements the library's IGraphics drawing surface on top of an Android Canvas. Logical
 * coordinates become device pixels by multiplying with the screen scale read at creation. Pens,
 * brushes and fonts are turned into a few reused Paint objects, each rewritten only when the
 * incoming object is not Equals to the last one applied to it, and typefaces and font metrics are
 * cached by a family/size/style key. Draw calls given a null pen add geometry to a pending Path,
 * which a later Stroke call draws with one pen and then empties. Transform calls change the canvas
 * and mirror the change in a logical Matrix, so StoreTransform and ResetTransform must be paired
 * because they save and restore both together.
 */
using Android.Graphics;
using jalrofen.app;
using jalrofen.drawing;
using jalrofen.shafter.droid.view;
using jalrofen.system;
using jalrofen.vectors;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Bitmap = jalrofen.drawing.Bitmap;
using Matrix = jalrofen.vectors.Matrix;
using ex = jalrofen.system.ExceptionFlow;

namespace jalrofen.droid.drawing
{
    /// <summary>
    /// Instances come only from create; the canvas, paths, paints and cached typefaces are released
    /// by Dispose, after which the instance cannot be used.
    /// </summary>
    internal class DroidGraphics : IGraphics, IDisposable
    {
        #region variables

        /// <summary>
        /// Activity captured at creation; used only to reach the asset manager when a font names a
        /// file.
        /// </summary>
        private ActivityEx context;

        /// <summary>
        /// Each last* field holds the object most recently written into its paint, so repeating the
        /// same object skips reconfiguring it.
        /// </summary>
        Pen lastPen;
        /// <summary>
        /// This pair tracks brushFontPaint; the brush and the font are compared independently so
        /// that only the changed part is rewritten.
        /// </summary>
        Brush lastBrushFontBrush;
        Font lastBrushFont;
        Font lastFont;
        Brush lastBrush;
        /// <summary>
        /// Set by BeginShadow and cleared by EndShadow; DrawImage reads it to decide whether to
        /// draw an offset silhouette first.
        /// </summary>
        bool isShadowOn;
        /// <summary>
        /// Kept in logical units and multiplied by scale where it is used.
        /// </summary>
        Vector shadowOffset;

        /// <summary>
        /// Target of every draw call; set by create, then disposed and nulled by Dispose.
        /// </summary>
        private Canvas NativeGraphics { get; set; }

        public Bitmap sourceBitmap { get; set; }
        public Android.Graphics.Bitmap sourceNativeBitmap { get; set; }


        #region reusables

        /// <summary>
        /// Used only for the shadow pass of DrawImage; BeginShadow gives it an SrcIn color filter,
        /// so the bitmap is drawn as a flat shape in the shadow color.
        /// </summary>
        private Paint bmpPaint = new Paint();

        /// <summary>
        /// Stroke style with round joins is set in the constructor; used for every outline draw and
        /// for Stroke.
        /// </summary>
        private Paint penPaint = new Paint()
        {
            AntiAlias=true,
            Dither=true,
            FilterBitmap=true
        };

        /// <summary>
        /// Used by DrawString and carries both the fill color and the typeface and text size.
        /// </summary>
        private Paint brushFontPaint = new Paint()
        {
            AntiAlias=true,
            Dither=true,
            FilterBitmap=true
        };

        /// <summary>
        /// Used for measuring text and reading font metrics, so measuring does not disturb
        /// brushFontPaint.
        /// </summary>
        private Paint fontPaint = new Paint()
        {
            AntiAlias=true,
            Dither=true,
            FilterBitmap=true
        };

        /// <summary>
        /// Fill style is set in the constructor; used by every Fill* call.
        /// </summary>
        private Paint brushPaint = new Paint()
        {
            AntiAlias=true,
            Dither=true,
            FilterBitmap=true
        };

        /// <summary>
        /// Collects the geometry of draw calls made with a null pen until Stroke draws and resets
        /// it.
        /// </summary>
        private Android.Graphics.Path pendingOperations = new Path();


        #region caches

        /// <summary>
        /// Keyed by createFontKey; values are pixel extents at the scale in effect when the entry
        /// was first made.
        /// </summary>
        private readonly Dictionary<string, font_metrics> fontMetricsCache = new Dictionary<string, font_metrics>();
        private readonly Dictionary<string, Typeface> typefaceCache = new Dictionary<string, Typeface>();
        /// <summary>
        /// Shared by all toPath conversions, so a returned Path is overwritten by the next
        /// conversion and must be used before another path is converted.
        /// </summary>
        private Path reusablePath = new Path();


        /// <summary>
        /// parallel list of all paint. used to dispose
        /// </summary>
        private Paint[] allPaints => (new Paint[]
                {
                    penPaint,
                    fontPaint,
                    brushPaint,
                    brushFontPaint,
                    bmpPaint
                });


        #endregion

        #endregion

        #endregion


        #region transform queue

        /// <summary>
        /// setLogicalDimensions fills these, truncating width and height to whole numbers.
        /// </summary>
        public int? LogicalHeight { get; set; }
        public int? LogicalWidth { get; set; }
        public double? LogicalScale { get; set; }

        /// <summary>
        /// Device pixels per logical unit. Coordinates, sizes, stroke widths, text sizes and shadow
        /// values are multiplied by it on the way in, and measurements are divided by it on the way
        /// out. Example: at scale 2, FillRectangle(10, 5, 20, 10) draws RectF(20, 10, 60, 30).
        /// </summary>
        float scale = 1;

        /// <summary>
        /// Mirrors the canvas transforms in logical units; translations here are not multiplied by
        /// scale.
        /// </summary>
        private Matrix currentTransform = Matrix.Identity;
        /// <summary>
        /// Each entry pairs with one canvas Save made by StoreTransform.
        /// </summary>
        private readonly Stack<Matrix> transformQueue = new Stack<Matrix>();

        #endregion

        #region constructors

        /// <summary>
        /// Round joins match the requirement checked in __penToPaint that every pen uses
        /// LineJoin.Round.
        /// </summary>
        private DroidGraphics()
        {
            brushFontPaint.SetStyle(Paint.Style.Fill);
            brushPaint.SetStyle(Paint.Style.Fill);

            penPaint.SetStyle(Paint.Style.Stroke);
            penPaint.StrokeJoin = Paint.Join.Round;
        }

        /// <summary>
        /// The screen scale is read once here, so a later change to it is not seen by an existing
        /// instance.
        /// </summary>
        public static DroidGraphics create(Canvas canvas)
        {
            return new DroidGraphics() {
                NativeGraphics = canvas,
                context = ActivityEx.Current,
                scale = Platform.Current.Device.DeviceScreenScale,
            };
        }

        #endregion


        #region methods

        /// <summary>
        /// Saving before clipping lets EndClip's Restore remove the clip. StoreTransform uses the
        /// same canvas save stack, so clip and transform scopes must nest, and a transform made
        /// inside the clip is also undone by EndClip.
        /// </summary>
        public void BeginClip(rectangle rect)
        {
            NativeGraphics.Save();
            NativeGraphics.ClipRect(createRectF(rect));
        }

        /// <summary>
        /// Applies a shadow layer to every paint except bmpPaint, which gets a color filter instead
        /// because DrawImage draws image shadows itself as an offset copy.
        /// </summary>
        public void BeginShadow(size offset, double blur, color color)
        {
            isShadowOn = true;
            shadowOffset = offset.Clone();

            foreach (var p in allPaints)
            {
                // exception for bitmap drawing (shadow is done differently)
                if (p == bmpPaint)
                {
                    p.SetColorFilter(new PorterDuffColorFilter(color.asColor(), PorterDuff.Mode.SrcIn));
                }
                // general case
                else
                {
                    setShadow(p, offset, blur, color);
                }
            }
        }

        private void setShadow(Paint p, size offset, double blur, color color)
        {
            // Blur and offset are scaled; e.g. blur 4 and offset (2, 3) at scale 2 give radius 8
            // px and offset (4, 6) px.
            p.SetShadowLayer((float)blur * scale, offset.Xf * scale, offset.Yf * scale, color.asColor());
        }

        public void EndShadow()
        {
            isShadowOn = false;

            // remove the effect from all paints
            foreach (var p in allPaints)
            {
                p.ClearShadowLayer();
            }
        }

        /// <summary>
        /// Angles go from radians to the degrees Android uses; e.g. start π/2 and delta π become
        /// 90° and 180°. The bounding square is built around the scaled center with the scaled
        /// radius. A null stroke queues the arc as a new contour in the pending path instead of
        /// drawing it.
        /// </summary>
        public void DrawArc(Pen stroke, double x, double y, double radius, double startRadians, double deltaRadians, bool counterClockwise)
        {
            if (stroke == null)
            {
                pendingOperations.AddArc(rectangle.around(Vector.ofValues(x, y) * scale, radius * scale).toNative(), (float)(startRadians / Math.PI * 180), (float)(deltaRadians / Math.PI * 180));
            }
            else
            {
                NativeGraphics.DrawArc(rectangle.around(Vector.ofValues(x,y)*scale,radius*scale).toNative(), (float)(startRadians / Math.PI * 180), (float)(deltaRadians / Math.PI * 180), false, penToPaint(stroke));
            }
        }

        /// <summary>
        /// x and y are the top-left corner of the bounding box, not the center; a null stroke
        /// queues a clockwise oval.
        /// </summary>
        public void DrawEllipse(Pen stroke, double x, double y, double width, double height)
        {
            if (stroke == null)
            {
                pendingOperations.AddOval(createRectF(x, y, width, height), Android.Graphics.Path.Direction.Cw);
            }
            else
            {
                NativeGraphics.DrawOval(createRectF(x, y, width, height), penToPaint(stroke));
            }
        }

        /// <summary>
        /// The source rectangle always covers the whole bitmap, and it is stretched into the scaled
        /// destination.
        /// </summary>
        public void DrawImage(Bitmap src, rectangle destination)
        {
            var nativeImage = (Android.Graphics.Bitmap)src.NativeObject;
            var orig = new Android.Graphics.Rect(0, 0, nativeImage.Width, nativeImage.Height);

            // if shadow is enabled
            if (isShadowOn)
            {
                // draw first the 'shadow'
                NativeGraphics.Save();
                {
                    // translate prior to render bitmap shadow
                    NativeGraphics.Translate(shadowOffset.Xf*scale, shadowOffset.Yf*scale);

                    // bmpPaint carries the SrcIn filter from BeginShadow, so this pass paints only
                    // the shadow-colored shape of the image.
                    NativeGraphics.DrawBitmap(nativeImage, orig, createRectF(destination), bmpPaint);

                    // nothing else is needed to remove any previous translation
                }
                // Restoring undoes the shadow translation so the real image lands exactly on the
                // destination.
                NativeGraphics.Restore();
            }


            // now the regular image
            using (Paint tintPaint = new Paint() { FilterBitmap = true })
            {
                // A fresh paint keeps bmpPaint's color filter off the real image; it is disposed
                // after this single draw.
                NativeGraphics.DrawBitmap(nativeImage, orig, createRectF(destination), tintPaint);
            }
        }

        public void DrawImage(Bitmap underlying, rectangle rectangleF1, rectangle rectangleF2, GraphicsUnit graphicsUnit)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// With a null pen each line starts its own contour via MoveTo, so queued lines are not
        /// joined to each other.
        /// </summary>
        public void DrawLine(Pen pen, double x1, double y1, double x2, double y2)
        {
            if (pen == null)
            {
                pendingOperations.MoveTo((float)x1 * scale, (float)y1 * scale);
                pendingOperations.LineTo((float)x2 * scale, (float)y2 * scale);
            }
            else
            {
                NativeGraphics.DrawLine(
                    (float)x1 * scale,
                    (float)y1 * scale,
                    (float)x2 * scale,
                    (float)y2 * scale,
                    penToPaint(pen)
                );
            }
        }

        /// <summary>
        /// Routed through DrawPath, so a null stroke queues the polyline like the other shapes.
        /// </summary>
        public void DrawLines(Pen stroke, point[] pts)
        {
            var path = new GraphicsPath();
            path.points.AddRange(pts);
            DrawPath(stroke, path);
        }

        public void DrawPath(Pen pen, IGraphicsPath path)
        {
            if (pen == null)
            {
                // AddPath appends the contours of the shared reusablePath into the pending path,
                // so later reuse of reusablePath does not alter what was queued.
                pendingOperations.AddPath(toPath(path));
            }
            else
            {
                NativeGraphics.DrawPath(toPath(path), penToPaint(pen));
            }
        }

        public void DrawRectangle(Pen stroke, double x, double y, double width, double height)
        {
            // Unlike DrawLine, DrawArc and DrawEllipse, this always draws immediately and has no
            // pending-path branch.
            NativeGraphics.DrawRect(
                createRectF(x, y, width, height), 
                penToPaint(stroke)
            );
        }

        public void DrawRoundedRectangle(Pen stroke, double x, double y, double width, double height, double radius)
        {
            NativeGraphics.DrawRoundRect(
                createRectF(x, y, width, height),
                (float)radius * scale,
                (float)radius * scale,
                penToPaint(stroke)
            );
        }

        /// <summary>
        /// Android draws text with y on the baseline; subtracting the bottom extent puts the lowest
        /// point of the text at y. Example: y 10, scale 2, bottom 5 px gives baseline 15, so the
        /// text bottom is at 20 px.
        /// </summary>
        public void DrawString(string text, Font font, Brush fill, double x, double y)
        {
            var p = brushFontToPaint(fill, font);

            var fm = getCachedFontMetrics(font);
            var baslineOffset = -fm.descent;

            NativeGraphics.DrawText(
                text,
                (float)x * scale, (float)(y * scale + baslineOffset),
                p
            );
        }

        public void DrawString(string text, Font font, Brush brush, double x, double y, double width, double height)
        {
            var fm = getCachedFontMetrics(font);
            // Width and height are not used; moving y down by the full text height makes y the top
            // of the text. Example: y 10, scale 2, top -18, bottom 5 gives y 21.5, baseline 38 px,
            // and text top 20 px, which equals y times scale.
            DrawString(text, font, brush as SolidBrush, x, y + (fm.descent - fm.ascent) / scale);
        }

        public void EndClip()
        {
            // Pops one canvas save, from the same stack used by StoreTransform.
            NativeGraphics.Restore();
        }

        public void FillEllipse(Brush fill, double x, double y, double width, double height)
        {
            NativeGraphics.DrawOval(
                createRectF(x, y, width, height),
                brushToPaint(fill)
            );
        }

        public void FillPath(Brush fill, IGraphicsPath path)
        {
            NativeGraphics.DrawPath(toPath(path), brushToPaint(fill));
        }


        /// <summary>
        /// Fill first, then stroke, so the outline sits on top; both draws use the same converted
        /// path because no other conversion runs between them.
        /// </summary>
        public void FillDrawPath(Brush fill, Pen pen, IGraphicsPath path)
        {
            var p = toPath(path);

            NativeGraphics.DrawPath(p, brushToPaint(fill));
            NativeGraphics.DrawPath(p, penToPaint(pen));
        }

        public void FillRectangle(Brush fill, double x, double y, double width, double height)
        {
            NativeGraphics.DrawRect(
                createRectF(x, y, width, height),
                brushToPaint(fill)
            );
        }

        public void FillRoundedRectangle(Brush fill, double x, double y, double width, double height, double radius)
        {
            NativeGraphics.DrawRoundRect(
                createRectF(x, y, width, height),
                (float)radius * scale,
                (float)radius * scale,
                brushToPaint(fill)
            );
        }

        public IGraphics FromImage(Bitmap bmp)
        {
            throw new NotSupportedException();
        }

        public byte[] GetBytes()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Width comes from fontPaint in pixels, and height is bottom minus top; both are divided
        /// by scale. Example: 100 px wide, top -18, bottom 5, scale 2 gives (50, 11.5).
        /// </summary>
        public size MeasureString(string text, Font font)
        {
            // width
            var w = fontToPaint(font).MeasureText(text);

            // height
            var fm = getCachedFontMetrics(font);
            var h = -fm.ascent + fm.descent;
            
            var sz = new size(
                w / scale,
                h/scale
            );
            

            return sz;
        }

        public size MeasureString(string text, Font font, int p)
        {
            throw new NotSupportedException();
        }

        public void Shear(double x, double y)
        {
            // Skew factors are ratios and are not scaled; only the canvas changes, and the matrix
            // returned by getTransform stays as it is.
            NativeGraphics.Skew((float)x, (float)y);
        }



        /// <summary>
        /// The composed logical matrix of the translate, rotate and scale calls made since creation
        /// or the last ResetTransform.
        /// </summary>
        public Matrix getTransform()
        {
            return this.currentTransform;
        }

        public void StoreTransform()
        {
            // Canvas state and logical matrix are saved together so that ResetTransform can
            // restore both.
            NativeGraphics.Save();
            transformQueue.Push(currentTransform);
        }

        public void ResetTransform()
        {
            // Each call needs an earlier StoreTransform; with none, Stack.Pop throws
            // InvalidOperationException.
            NativeGraphics.Restore();
            currentTransform = transformQueue.Pop();
        }

        public void TranslateTransform(double translateX, double translateY)
        {
            // The canvas moves in pixels while the matrix records logical units; e.g. (5, 0) at
            // scale 2 moves the canvas 10 px and the matrix 5.
            NativeGraphics.Translate((float)translateX * scale, (float)translateY * scale);

            var move = Matrix.Translation(translateX, translateY, 0);
            currentTransform = applyTransform(currentTransform, move);
        }

        public void RotateTransform(double clockwiseRadians)
        {
            // rotate wants degrees!
            // warning: may need to translate accordingly (rotate is done on 0,0)
            NativeGraphics.Rotate((float)(clockwiseRadians * 180 / Math.PI));

            // The matrix keeps radians while the canvas got degrees.
            var rotate = Matrix.RotationZ(clockwiseRadians);
            currentTransform = applyTransform(currentTransform, rotate);
        }

        public void ScaleTransform(double scaleX, double scaleY)
        {
            // Scale factors are ratios, so they are not multiplied by the device scale.
            NativeGraphics.Scale((float)scaleX, (float)scaleY);

            var m = Matrix.Scaling(Vector.ofValues(scaleX, scaleY, 1));
            currentTransform = applyTransform(currentTransform, m);
        }

        public void Stroke(Pen stroke)
        {
            // Every shape queued with a null pen is drawn in one call with this pen; the reset
            // then empties the queue for the next batch.
            NativeGraphics.DrawPath(pendingOperations, penToPaint(stroke));
            pendingOperations.Reset();
        }

        public void Dispose()
        {
            ex.system.silence(disposeIt, "unexpected error caught", "dg-disp");
        }

        /// <summary>
        /// Releases the canvas, both paths, all paints and the cached typefaces; the metrics cache
        /// holds only plain structs and is left alone.
        /// </summary>
        private void disposeIt()
        {
            this.NativeGraphics?.Dispose();
            this.NativeGraphics = null;

            this.pendingOperations?.Dispose();
            this.pendingOperations = null;

            this.reusablePath?.Dispose();
            this.reusablePath = null;

            foreach (var p in allPaints)
            {
                p?.Dispose();
            }

            // allPaints builds a new array from the fields each time it is read, so after this
            // line it yields only nulls, which the next loop checks.
            penPaint = fontPaint = brushPaint = brushFontPaint = bmpPaint = null;

            foreach (var p in allPaints)
            {
                Conditions.defensive.isNull(p);
            }

            foreach (var t in typefaceCache.Values)
            {
                t.Dispose();
            }
            typefaceCache.Clear();
        }

        #region utilities

        // reuses previous paints
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Paint brushFontToPaint(Brush brush, Font font)
        {
            // A null brush or font never counts as equal, so it is always reapplied. Example: same
            // brush with a new font updates only the typeface and size.
            var brushEquals = (brush != null && brush.Equals(lastBrushFontBrush));
            var fontEquals = (font != null && font.Equals(lastBrushFont));
            if (brushEquals && fontEquals)
            {
                return brushFontPaint;
            }
            else
            {
                if (!brushEquals)
                {
                    __brushToPaint(brush, brushFontPaint);
                }

                if (!fontEquals)
                {
                    // Passing lastBrushFont lets __fontToPaint keep the current typeface when only
                    // the size changed.
                    __fontToPaint(font, brushFontPaint, lastBrushFont);
                }

                lastBrushFontBrush = brush;
                lastBrushFont = font;

                return brushFontPaint;
            }
        }

        // reuses previous paints
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Paint fontToPaint(Font font)
        {
            // Same reuse rule as brushFontToPaint, but for the measuring paint.
            if (font != null && font.Equals(lastFont))
            {
                return fontPaint;
            }
            else
            {
                __fontToPaint(font, fontPaint, lastFont);
                lastFont = font;

                return fontPaint;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void __fontToPaint(Font font, Paint paint, Font _lastFont)
        {
            // TYPEFACE
            if (!(_lastFont != null && _lastFont.FontFamily == font.FontFamily && _lastFont.fontStyle == font.fontStyle))
            {
                // Reached when there is no previous font, or the family or style differs; a
                // size-only change skips this and only updates TextSize below, e.g. size 12 at
                // scale 2 gives 24 px.
                paint.SetTypeface(fontToTypeFace(font));
            }

            // TEXTSIZE
            paint.TextSize = (float)font.Size * scale;
        }

        // reuses previous paint
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Paint brushToPaint(Brush brush)
        {
            if (brush != null && brush.Equals(lastBrush))
            {
                return brushPaint;
            }
            else
            {
                __brushToPaint(brush, brushPaint);
                lastBrush = brush;

                return brushPaint;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void __brushToPaint(Brush brush, Paint _brushPaint)
        {
            // Only the color is copied, and the cast throws InvalidCastException for any brush
            // that is not a SolidBrush.
            _brushPaint.Color = ((SolidBrush)brush).Color.asColor();
        }

        // reuses previous paint
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Paint penToPaint(Pen pen)
        {
            if (pen != null && pen.Equals(lastPen))
            {
                return penPaint;
            }
            else
            {
                __penToPaint(pen, penPaint);
                lastPen = pen;
                return penPaint;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void __penToPaint(Pen pen, Paint _penPaint)
        {
            // Color and scaled width are rewritten on every change of pen; e.g. width 1.5 at scale
            // 2 gives 3 px.
            _penPaint.Color = pen.Color.asColor();

            // note: only round mode supported
            _penPaint.StrokeWidth = (float)pen.Width * scale;

            Conditions.defensive.equals(LineJoin.Round, pen.LineJoin);

            // Only StartCap is read, and only when there is no previous pen or it differs; Round
            // and Flat are mapped, and any other value keeps the current cap.
            if (lastPen == null || lastPen.StartCap != pen.StartCap)
            {
                switch (pen.StartCap)
                {
                    case LineCap.Round:
                        _penPaint.StrokeCap = Paint.Cap.Round; break;
                    case LineCap.Flat:
                        _penPaint.StrokeCap = Paint.Cap.Square; break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private RectF createRectF(rectangle rect)
        {
            return createRectF(rect.X, rect.Y, rect.Width, rect.Height);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private RectF createRectF(double x, double y, double width, double height)
        {
            // Turns x, y, width and height into left, top, right and bottom pixels; e.g. (10, 5,
            // 20, 10) at scale 2 becomes (20, 10, 60, 30).
            return new RectF((float)x * scale, (float)y * scale, (float)(x + width) * scale, (float)(y + height) *scale);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Typeface fontToTypeFace(Font font)
        {
            // key to indexing cache
            var key = createFontKey(font);

            // if cached, then return
            if (typefaceCache.TryGetValue(key, out var cached))
            {
                return cached;
            }

            // as cached is null, create and cache typeface
            cached = createTypeFace(font, context);
            // The key includes the size, so fonts that differ only in size get separate entries
            // even though they resolve to the same typeface.
            typefaceCache[key] = cached;

            return cached;
        }

        public static Typeface createTypeFace(Font font, Android.Content.Context context)
        {
            // if ttf defined, use that
            if (font.fileName != null)
            {
                // A file name wins over family and style and is loaded from the app's assets under
                // fonts/.
                return Typeface.CreateFromAsset(context.Assets, "fonts/" + font.fileName);
            }


            var st = TypefaceStyle.Normal;
            // Only Bold is mapped; every other style falls back to Normal.
            switch (font.fontStyle)
            {
                case FontStyle.Bold:
                    st = TypefaceStyle.Bold;
                    break;
            }
            return Typeface.Create(font.FontFamily, st);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Path toPath(IGraphicsPath path)
        {
            // attention!!! please, change as little as possible in this method!!! (performance)
            if (path is ComplexPath)
            {
                // Specific path types are checked before the fallback; any other IGraphicsPath
                // goes to the GraphicsPath conversion.
                return createPathFromComplexPath(path as ComplexPath);
            }

            if (path is VectorGraphicsPath)
            {
                return createPathFromVectorPath(path as VectorGraphicsPath);
            }

            return createPathFromGraphicsPath(path as GraphicsPath);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Path createPathFromComplexPath(ComplexPath path)
        {
            // Resets the shared path and has the ComplexPath exec against a DroidComplexPath built
            // on that path and the scale.
            var p = this.reusablePath;
            p.Reset();

            path.exec(new DroidComplexPath(p, scale));

            return p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Path createPathFromGraphicsPath(GraphicsPath path)
        {
            var p = this.reusablePath;
            p.Reset();

            var ptsCount = path.points.Count;
            // An empty point list yields the reset, empty shared path.
            if (ptsCount == 0) return p;

            var pStart = path.points[0];

            p.MoveTo((float)(pStart.X * scale), (float)(pStart.Y * scale));
            for (int i = 1; i < ptsCount; i++)
            {
                var pt = path.points[i];
                p.LineTo((float)(pt.X * scale), (float)(pt.Y*scale));
            }

            if (path.isClosed)
            {
                // Closing adds an explicit segment back to the first point; e.g. closed (0,0),
                // (10,0), (10,10) gives MoveTo, LineTo, LineTo, LineTo(0,0).
                p.LineTo((float)(pStart.X * scale), (float)(pStart.Y * scale));
            }

            return p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private Path createPathFromVectorPath(VectorGraphicsPath path)
        {
            var p = reusablePath;
            reusablePath.Reset();

            // X and Y are parallel value arrays, and the point count is taken from X.
            var count = path.X.Length;
            if (count == 0) return p;

            var x_values = path.X.values;
            var y_values = path.Y.values;

            p.MoveTo((float)x_values[0] * scale, (float)y_values[0] * scale);
            for (int i = 1; i < count; i++)
            {
                p.LineTo((float)x_values[i] * scale, (float)y_values[i] * scale);
            }

            if (path.isClosed)
            {
                p.LineTo((float)x_values[0] * scale, (float)y_values[0] * scale);
            }

            return p;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private font_metrics getCachedFontMetrics(Font font)
        {
            var key = createFontKey(font);

            if (!fontMetricsCache.TryGetValue(key, out var fm))
            {
                // Filling the cache calls fontToPaint, which may reconfigure fontPaint and
                // lastFont. Top and Bottom are the font's outer extents in pixels, with Top
                // negative above the baseline.
                var nfm = fontToPaint(font).GetFontMetrics();
                fm = fontMetricsCache[key] = new font_metrics() { ascent = nfm.Top, descent = nfm.Bottom } ;
            }

            return fm;
        }

        public void setLogicalDimensions(double logicalWidth, double logicalHeight, double logicalScale)
        {
            this.LogicalWidth = (int)logicalWidth;
            this.LogicalHeight = (int)logicalHeight;
            this.LogicalScale = logicalScale;
        }

        #region horrors

        public static Bitmap imageFromFile(string path)
        {
            var img = Android.Graphics.BitmapFactory.DecodeStream(ISInstance.current.OpenAssetFileStream(path));
            return createBitmap(img);
        }

        public static Bitmap createBitmap(Android.Graphics.Bitmap bmp)
        {
            return new Bitmap(bmp.Width, bmp.Height, 1d) { NativeObject = bmp };
        }

        private static string createFontKey(Font font)
        {
            // E.g. family sans, size 12 and Bold give "sans:12:Bold"; the same key indexes both
            // caches.
            return font.FontFamily + ":" + font.Size + ":" + font.fontStyle;
        }

        private static Matrix applyTransform(Matrix a, Matrix b)
        {
            // The new matrix is multiplied on the left of the accumulated one, and the order
            // matters because matrix products do not commute.
            return b * a;
        }

        #endregion

        #endregion

        #endregion

        #region types

        /// <summary>
        /// ascent holds the metrics' Top (negative) and descent holds Bottom (positive), both in
        /// pixels.
        /// </summary>
        struct font_metrics
        {
            public float ascent;
            public float descent;
        }

        #endregion
    }
}
