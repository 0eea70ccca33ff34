using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace BelviNo
{   
    /// <summary>
    ///     Custom control for showing a single card face.
    /// </summary>
    public class CardThumbnail : ContentControl
    {
        private Canvas m_canvas;

        public static readonly DependencyProperty CardFaceProperty;

        private void CardThumbnailLoaded(object sender, RoutedEventArgs args)
        {
            AttachCanvas();
        }

        private void CardThumbnailUnloaded(object sender, RoutedEventArgs args)
        {
            DetachCanvas();
        }

        #region CardFace dependency property
    
        /// <summary>
        /// Gets or sets the CardFace that is displayed by this control.
        /// </summary>
        /// <value>The CardFace for this control.</value>
        public CardFace CardFace
        {
            get { return GetValue(CardFaceProperty) as CardFace; }
            set { SetValue(CardFaceProperty, value); }
        }

        /// <summary>
        /// Called when the <see cref="CardFace" /> property changes to automatically run
        /// <see cref="UpdateThumbnail" /> as well.
        /// </summary>
        /// <param name="source">     The source <see cref="CardThumbnail" />. </param>
        /// <param name="args">       Args for the event. </param>
        private static void OnCardFacePropertyChanged(
            DependencyObject    source,
            DependencyPropertyChangedEventArgs args)
        {
            var thumbnail = source as CardThumbnail;
            var cardFace  = args.NewValue as CardFace;

            // Each new face starts a fresh staging and render pass; source is always a
            // CardThumbnail because the property is registered on that type.
            thumbnail.UpdateThumbnail();
        }

        /// <summary>
        /// Rebuilds the thumbnail for the current card face by attaching its canvas.
        /// </summary>
        private void UpdateThumbnail()
        {
            AttachCanvas();
        }

        #endregion

        #region Render Image

        /// <summary>
        /// Renders the canvas
        /// </summary>
        /// <param name="canvas"></param>
        /// <returns></returns>
        public static ImageSource RenderThumbnail(Canvas canvas)
        {
            double cx = 165;
            // The height keeps a 13:10 ratio: 165 * 10 / 13 = 126.92, which becomes a 165 x 126
            // bitmap after truncation.
            double cy = cx * 10 / 13;

            return RenderThumbnail(canvas, cx, cy);
        }

        /// <summary>
        /// Renders the given canvas with the specified size
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        /// <returns></returns>
        public static ImageSource RenderThumbnail(
            Canvas  canvas,
            double  cx,
            double  cy)
        {
            // Create the bitmap representing the render
            var thumb = new WriteableBitmap((int)cx, (int)cy);

            // The canvas is first rendered into a temporary bitmap.
            var tmp = new WriteableBitmap((int)cx, (int)cy);

            // Setting up the scale transform
            var scaleTransform = new ScaleTransform();
            // The scale maps the canvas onto the bitmap; canvas.Width and Height must be set,
            // since NaN or zero gives an unusable scale.
            scaleTransform.ScaleX = cx / canvas.Width;
            scaleTransform.ScaleY = cy / canvas.Height;

            // Render the canvas onto the temporary image
            tmp.Render(canvas, scaleTransform);
            // Render only queues drawing; Invalidate commits it, and only after that do the Pixels
            // hold the result.
            tmp.Invalidate();

            // Copy over the rendered pixels directly
            for (int i = 0; i < thumb.Pixels.Length; i++)
            {
                // Both bitmaps are built from the same truncated size, so the pixel arrays have
                // equal length.
                thumb.Pixels[i] = tmp.Pixels[i];
            }

            // Make the thumbnail up to date and return it.
            thumb.Invalidate();
            return thumb;
        }

        /// <summary>
        /// Creates a blank thumbnail
        /// </summary>
        /// <returns></returns>
        public static ImageSource CreateBlankThumbnail()
        {
            double width = 165;
            // Uses the same 165 x 126 size as RenderThumbnail so the placeholder and the final
            // image match.
            double height = width * 10 / 13;

            var thumb = new WriteableBitmap((int)width, (int)height);
            return thumb;
        }

        #endregion

        #region Pseudocanvas Management

        // A little wonky (ok, very), but we deviate from typical practice here:
        // When a pseudocanvas is attached, it is done so such that it is part of
        // the visual tree and has an actual size.
        
        private void AttachCanvas()
        {
            // Removes any earlier staging canvas first, so only one canvas per thumbnail sits in
            // the staging area and a stale Loaded handler never fires for it.
            DetachCanvas();
            // A cleared CardFace leaves nothing staged.
            if (CardFace == null)
                return;

            // A blank bitmap is shown until the staged canvas loads and can be rendered.
            CardFace.Thumbnail = CreateBlankThumbnail();
            SetDisplay();

            m_canvas = CardFace.GetCanvas();
            m_canvas.Loaded += CanvasLoaded;
            // Adding the canvas to the visual tree gives it an actual size; CanvasLoaded renders
            // it once it has loaded.
            App.Instance.MainContent.ThumbnailStagingArea.Children.Add(m_canvas);
        }

        private void DetachCanvas()
        {
            if (m_canvas == null)
            {
                return;
            }

            m_canvas.Loaded -= CanvasLoaded;
            App.Instance.MainContent.ThumbnailStagingArea.Children.Remove(m_canvas);
            m_canvas = null;
        }

        private void CanvasLoaded(object sender, RoutedEventArgs args)
        {
            var canvas = sender as Canvas;
            canvas.Loaded -= CanvasLoaded;

            // A canvas replaced by a later AttachCanvas may still raise Loaded; only the current
            // m_canvas is rendered.
            if (canvas != m_canvas)
            {
                return;
            }

            // The problem here is that any ImageAssets will not display
            // in the RenderThumbnail call.  So, we need to track them
            // manually and update the appearance after a load has come in.
            foreach (var e in canvas.Children)
            {
                var imgAsset = e as ImageAsset;
                if (imgAsset != null)
                {
                    // Each ImageAsset gets one handler; the handler removes itself, so each asset
                    // triggers at most one re-render.
                    imgAsset.StateChanged += ImageAssetStateChanged;
                }
            }

            // Layout must be up to date before rendering, or the bitmap can miss the children's
            // final positions.
            canvas.UpdateLayout();

            CardFace.Thumbnail = RenderThumbnail(canvas);
            SetDisplay();
        }

        private void ImageAssetStateChanged(object sender, EventArgs e)
        {
            var imgAsset = sender as ImageAsset;
            imgAsset.StateChanged -= ImageAssetStateChanged;

            var canvas = imgAsset.Parent as Canvas;
            // Assets from a canvas that has since been detached are ignored, so an old face never
            // overwrites the current thumbnail.
            if (canvas == m_canvas)
            {
                canvas.UpdateLayout();
            }
            else
            {
                return;
            }

            CardFace.Thumbnail = RenderThumbnail(canvas);
            SetDisplay();
        }

        #endregion

        #region Setup

        static CardThumbnail()
        {
            CardFaceProperty = DependencyProperty.Register(
                "CardFace",
                typeof(CardFace),
                typeof(CardThumbnail),
                new PropertyMetadata(null, OnCardFacePropertyChanged));
        }

        public CardThumbnail()
        {
            Loaded += CardThumbnailLoaded;
            Unloaded += CardThumbnailUnloaded;
        }

        private void SetDisplay()
        {
            var canvasBorder = new Border();
            // A new Border and Image replace the content each time, dropping the bindings set up
            // by the previous call.
            this.Content = canvasBorder;

            // Control the Canvas background with the flip state
            var backgroundBinding = new Binding();
            backgroundBinding.Source = Settings.Instance;
            // The binding path is chosen once, from IsFront at the time SetDisplay runs; a later
            // change to IsFront does not switch the background until SetDisplay runs again.
            backgroundBinding.Path = new PropertyPath(CardFace.IsFront ? "CardFrontBackground" : "CardBackBackground");
            canvasBorder.SetBinding(Border.BackgroundProperty, backgroundBinding);

            // Bind the image that is going to be displayed
            // The array access is ugly but it does create a strong connection between
            // the CardFace's property and this binding.
            var propertyBinding = new Binding();
            propertyBinding.Source = this.CardFace;
            // The path is the name of the property at ThumbnailIndex, so the Image updates
            // whenever that property of the CardFace raises a change.
            propertyBinding.Path = new PropertyPath(CardFace.TypeInfo.Properties[CardFace.TypeInfo.ThumbnailIndex].Name);

            var canvasImage = new Image();
            canvasImage.SetBinding(Image.SourceProperty, propertyBinding);
            canvasBorder.Child = canvasImage;
        }
        #endregion
    }

}
