/*
 * Hosts a card-face editing surface. A supplied Canvas goes onto the template's stage, and every
 * child is handed to a DesignerController, which handles selection and editing. A SelectedElement
 * property is kept in step with that controller in both directions. Changes that alter the stage's
 * look queue BuildThumbnail on the Dispatcher, which renders the stage and raises
 * ThumbnailChanged. Such changes include an element added, removed or loaded, media opened or
 * failed, an image's state change, rich text edits and controller surface changes. OnApplyTemplate
 * must run before most members, since it creates the controller and finds the stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using VideoPlayer;

namespace BelviNo
{
    public class CardFaceDesigner : Control
    {
        public delegate void OnThumbnailChanged(ImageSource imgSrc);
        public delegate void OnSelectedElementChangedDelegate(FrameworkElement elem);

        /// <summary>
        /// These are template parts found in OnApplyTemplate, and they stay null until then. The
        /// stage is the Canvas that holds the supplied Canvas and gets rendered into thumbnails.
        /// </summary>
        private Viewbox ViewBox;
        private Canvas stage;
        private Canvas contentSurface;

        /// <summary>
        /// Created in OnApplyTemplate over the content surface and view box. It tracks the elements
        /// and the selection, and reports selection and surface changes back through its events.
        /// </summary>
        private DesignerController controller;

        public event OnThumbnailChanged ThumbnailChanged;
        public event OnSelectedElementChangedDelegate SelectedElementChanged;

        public static readonly DependencyProperty IsCardFrontProperty = DependencyProperty.Register("IsCardFront", typeof(bool), typeof(CardFaceDesigner), new PropertyMetadata(false, new PropertyChangedCallback(OnIsCardFrontChanged)));
        public bool IsCardFront
        {
            get
            {
                return (bool)GetValue(IsCardFrontProperty);
            }
            set
            {
                SetValue(IsCardFrontProperty, value);
            }
        }

        private static void OnIsCardFrontChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool isCardFront = (bool)e.NewValue;
        }

        public static readonly DependencyProperty SelectedElementProperty = DependencyProperty.Register("SelectedElement", typeof(FrameworkElement), typeof(CardFaceDesigner), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedElementChanged)));
        public FrameworkElement SelectedElement
        {
            get
            {
                return GetValue(SelectedElementProperty) as FrameworkElement;
            }
            set
            {
                SetValue(SelectedElementProperty, value);
            }
        }

        /// <summary>
        /// Pushes the new selection to the controller, then raises SelectedElementChanged and moves
        /// the rich-text hook. This assumes the template has been applied, since controller is set
        /// only there. A change that starts in the controller comes round again through
        /// Controller_SelectedElementChanged and stops there, because setting a dependency property
        /// to its current value raises no callback.
        /// </summary>
        private static void OnSelectedElementChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CardFaceDesigner designer = sender as CardFaceDesigner;
            FrameworkElement newSelectedElement = e.NewValue as FrameworkElement;
            designer.controller.SelectedElement = newSelectedElement;            
            designer.WireUpRichTextBox((FrameworkElement)e.OldValue, (FrameworkElement)e.NewValue);
        }
        
        /// <summary>
        /// Only the selected rich text box has its content watched. The old one loses the handler
        /// before the new one gains it, so edits in a box that is no longer selected trigger no
        /// paragraph fixing or thumbnails.
        /// </summary>
        private void WireUpRichTextBox(FrameworkElement oldSelectedElement, FrameworkElement newSelectedElement)
        {
            if (SelectedElementChanged != null)
                SelectedElementChanged(newSelectedElement);
            if (oldSelectedElement is RichTextBox) ((RichTextBox)oldSelectedElement).ContentChanged -= OnContentChanged;
            RichTextBox rtb = newSelectedElement as RichTextBox;
            if (rtb != null) rtb.ContentChanged += OnContentChanged;
        }
        
        // helper function that splits text into separate lines
        private static string[] SplitParagraphToLines(string txt)
        {
            // Escapes the two tags before splitting, so the returned lines carry the escaped form.
            // Splitting "a\nb" gives two lines, "a" and "b". Text with no '\n' gives a one-element
            // array, which FixParagraphs takes as nothing to split.
            txt = txt.Replace("<I>", "&lt;I&gt;");
            txt = txt.Replace("<R>", "&lt;R&gt;");
            return txt.Split('\n'); // careful of \r
        }
        

        // splits paragraphs holding several lines into one paragraph per line
        private void FixParagraphs(RichTextBox rtb)
        {
            // Repeats until no run holds a line break, because each pass only splits what it found
            // before changing the block list, and one run a paragraph; text with no '\n' leaves
            // the loop on the first pass.
            while (true) {
                Dictionary<Block, Run> linesInBlocks = new Dictionary<Block, Run>();
                foreach (Block b in rtb.Blocks) {
                    Paragraph p = b as Paragraph;
                    if (p == null) continue;
                    foreach (Inline o in p.Inlines) {
                        Run r = o as Run;
                        if (r == null) continue;
                        string[] seps = SplitParagraphToLines(r.Text);
                        // A paragraph's first run with line breaks is split on this pass, any
                        // other on the next.
                        if (seps.Length > 1 && !linesInBlocks.ContainsKey(b))  linesInBlocks.Add(b, r);
                    }
                }
                if (linesInBlocks.Keys.Count == 0) break;
                foreach (Block b in linesInBlocks.Keys) {
                    // The run keeps its first line in its paragraph, and each further line goes in
                    // a new paragraph right after the previous one, with the run's formatting; the
                    // inlines after the run follow the last line. So "x" and "a\nb" in the block
                    // at index 2 leave "xa" at 2 and put "b" at 3.
                    Run split = linesInBlocks[b];
                    string[] lines = SplitParagraphToLines(split.Text);
                    // The inlines after the run are collected before anything changes, so they can
                    // be moved behind the last new line later.
                    List<Inline> after = ((Paragraph)b).Inlines.SkipWhile(o => o != split).Skip(1).ToList();
                    split.Text = lines[0];
                    // n starts at the paragraph's index and is pre-incremented. Each new paragraph
                    // therefore lands right after the one inserted before it, and the lines keep
                    // their order.
                    int n = rtb.Blocks.IndexOf(b);
                    Paragraph p = null;
                    foreach (string s in lines.Skip(1)) {
                        p = new Paragraph();
                        Run r = new Run();
                        r.Text = s;
                        // Only formatting set locally on the run is copied; properties the run
                        // does not set stay unset on the new run.
                        foreach (DependencyProperty dp in new[] { Run.FontFamilyProperty, Run.FontSizeProperty, Run.ForegroundProperty, Run.FontWeightProperty, Run.FontStyleProperty, Run.TextDecorationsProperty })
                            if (split.ReadLocalValue(dp) != DependencyProperty.UnsetValue) r.SetValue(dp, split.ReadLocalValue(dp));
                        p.Inlines.Add(r);
                        rtb.Blocks.Insert(++n, p);
                    }
                    // Here p is the last new paragraph and is never null, since a run enters the
                    // dictionary only when it splits into more than one line.
                    foreach (Inline o in after) {
                        ((Paragraph)b).Inlines.Remove(o);
                        p.Inlines.Add(o);
                    }
                }
            }
        }

        private void OnContentChanged(object sender, ContentChangedEventArgs e)
        {
            RichTextBox rtb = sender as RichTextBox;
            // The handler detaches while FixParagraphs edits the blocks, so those edits cannot
            // raise ContentChanged back into this method. It reattaches afterwards.
            if (rtb != null) rtb.ContentChanged -= OnContentChanged;

            if (rtb != null && rtb.Blocks.Count > 0) FixParagraphs(rtb);

            if (rtb != null)
                rtb.ContentChanged += OnContentChanged;
            // The thumbnail is queued rather than built here, so it renders after the current edit
            // has finished.
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }
        
        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }

        public static readonly DependencyProperty CanvasProperty = DependencyProperty.Register("Canvas", typeof(Canvas), typeof(CardFaceDesigner), new PropertyMetadata(null, new PropertyChangedCallback(OnCanvasChanged)));
        public Canvas Canvas
        {
            get
            {
                return GetValue(CanvasProperty) as Canvas;
            }
            set
            {
                SetValue(CanvasProperty, value);
            }
        }

        private static void OnCanvasChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            CardFaceDesigner designer = sender as CardFaceDesigner;
            if (designer == null)
                return;

            Canvas newCanvas = e.NewValue as Canvas;
            // Clearing the selection first drops the rich-text hook and the controller's selection
            // of an element from the old canvas.
            designer.SelectedElement = null;

            // Before the template is applied there is no stage; OnApplyTemplate then adds the
            // canvas and registers its children itself.
            if (designer.stage == null)
                return;
            
            designer.stage.Children.Clear();

            if (newCanvas == null)
                return;

            designer.stage.Children.Add(newCanvas);
            // Each child of the new canvas is handed to the controller so it can be selected and
            // edited.
            foreach (FrameworkElement elem in newCanvas.Children)
            {
                designer.controller.Add(elem);
            }
        }


        public Size CanvasSize
        {
            get
            {
                return new Size(stage.Width, stage.Height);
            }
        }

        public void UpdateSelectedElement()
        {
            controller.UpdateSelectedElement();
        }

        public void Add(FrameworkElement elem)
        {
            // Loading, video opening or failing, and image state changes each queue one more
            // thumbnail rebuild, since the element may not look final when added. Canvas must be
            // set before this is called.
            elem.Loaded += new RoutedEventHandler(elem_Loaded);

            VideoPlayer.Page vid = elem as VideoPlayer.Page;
            if (vid != null)
            {
                vid.MediaOpened += new RoutedEventHandler(OpenedHandler);
                vid.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(FailedHandler);
            }

            ImageAsset imageAsset = elem as ImageAsset;
            if (imageAsset != null)
                imageAsset.StateChanged += new EventHandler(ImageStateChanged);

            Canvas.Children.Add(elem);
            controller.Add(elem);
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }
        
        private void ImageStateChanged(object sender, EventArgs e) // if it was an image      
        {
            ImageAsset imageAsset;

            imageAsset = sender as ImageAsset;
            // Each of these handlers detaches itself on its first event, so an element triggers at
            // most one rebuild from it. Removing a new delegate works because delegates for the
            // same method and target compare equal.
            imageAsset.StateChanged -= new EventHandler(ImageStateChanged);

            // The image is fitted to the stage size and the thumbnail rebuilt in one queued step,
            // so the thumbnail shows the fitted image.
            Dispatcher.BeginInvoke(new Action(delegate()
            {
                imageAsset.FitToSize(CanvasSize);
                BuildThumbnail();
            }));
        }

        private void FailedHandler(object sender, ExceptionRoutedEventArgs e) // if it was a video that failed to open
        {
            VideoPlayer.Page vid = sender as VideoPlayer.Page;
            vid.MediaFailed -= new EventHandler<ExceptionRoutedEventArgs>(FailedHandler);
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }

        private void OpenedHandler(object sender, RoutedEventArgs e) // if it was a video that got opened
        {
            VideoPlayer.Page vid = sender as VideoPlayer.Page;
            vid.MediaOpened -= new RoutedEventHandler(OpenedHandler);
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }

        public void RemoveElement(FrameworkElement elem)
        {
            // Selection is cleared before removal, so the controller and the rich-text hook let go
            // of the element first.
            SelectedElement = null;
            Canvas.Children.Remove(elem);
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }

        private void elem_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Loaded -= new RoutedEventHandler(elem_Loaded);
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }

        public override void OnApplyTemplate() {
            ViewBox = (Viewbox)(GetTemplateChild("ViewBox"));
            stage = (Canvas)(GetTemplateChild("PART_Canvas"));
            contentSurface = (Canvas)(GetTemplateChild("ContentSurface"));

            controller = new DesignerController();
            controller.SetCanvas(contentSurface, ViewBox);
            controller.SelectedElementChanged += Controller_SelectedElementChanged;
            controller.ContentSurfaceChanged += ContentSurfaceChanged;

            // A left mouse-down on the control clears the selection.
            base.MouseLeftButtonDown += new MouseButtonEventHandler(StageMouseDown);

            // A Canvas set before the template applied is placed on the stage now, because
            // OnCanvasChanged returned early without a stage.
            if (Canvas != null)
            {
                stage.Children.Add(Canvas);
                foreach (FrameworkElement elem in Canvas.Children)
                    controller.Add(elem);
            }

            // The stage background binds to one of two Settings properties, picked by IsCardFront
            // as it stands when the template applies.
            Binding b = new Binding();
            b.Source = Settings.Instance;
            b.Path = new PropertyPath(IsCardFront ? "CardFrontBackground" : "CardBackBackground");
            stage.SetBinding(Canvas.BackgroundProperty, b);
        }

        private void StageMouseDown(object sender, MouseButtonEventArgs e)
        {
            SelectedElement = null;
        }

        public void BuildThumbnail()
        {            
            // Layout is forced first so the rendered thumbnail reflects elements added or changed
            // just before.
            stage.UpdateLayout();
            if (ThumbnailChanged != null)
            {
                ThumbnailChanged(CardThumbnail.RenderThumbnail(stage));
            }
        }

        private void Controller_SelectedElementChanged(FrameworkElement obj)
        {
            // A selection made in the controller reaches the property here, which raises
            // SelectedElementChanged for outside listeners.
            SelectedElement = obj;
        }

        private void ContentSurfaceChanged()
        {
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }

        private void MediaElement_MediaOpened(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(BuildThumbnail));
        }
    }
}
