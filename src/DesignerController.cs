using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BelviNo
{
    /// <summary>
    /// Selects, moves and resizes the elements of a card face: pressing an element selects it,
    /// dragging it moves it, and the thumbs shown on the content surface at the corners of the
    /// selection resize it.
    /// </summary>
    public class DesignerController
    {
        private const double ThumbSize = 8;

        private static readonly DragDirection[] Corners =
        {
            DragDirection.Top | DragDirection.Left, DragDirection.Top | DragDirection.Right,
            DragDirection.Bottom | DragDirection.Left, DragDirection.Bottom | DragDirection.Right
        };

        private readonly List<Thumb> thumbs = new List<Thumb>();
        private Canvas contentSurface;
        private FrameworkElement selectedElement;
        private Point? dragPoint;
        private bool moved;

        /// <summary>
        /// Raised when the user presses an element that was not selected.
        /// </summary>
        public event Action<FrameworkElement> SelectedElementChanged;

        /// <summary>
        /// Raised when the user has moved or resized an element.
        /// </summary>
        public event Action ContentSurfaceChanged;

        public FrameworkElement SelectedElement
        {
            get { return selectedElement; }
            set
            {
                selectedElement = value;
                UpdateSelectedElement();
            }
        }

        public void SetCanvas(Canvas contentSurface, Viewbox viewBox)
        {
            this.contentSurface = contentSurface;
            // Moves and the release of a drag come to the surface, which holds the mouse capture.
            contentSurface.MouseMove += Surface_MouseMove;
            contentSurface.MouseLeftButtonUp += Surface_MouseLeftButtonUp;
            foreach (DragDirection corner in Corners)
            {
                DragDirection direction = corner;
                Thumb thumb = new Thumb { Width = ThumbSize, Height = ThumbSize };
                thumb.DragDelta += (s, e) => Resize(direction, e.HorizontalChange, e.VerticalChange);
                thumb.DragCompleted += (s, e) => RaiseContentSurfaceChanged();
                thumbs.Add(thumb);
                contentSurface.Children.Add(thumb);
            }
            UpdateSelectedElement();
        }

        /// <summary>
        /// Lets the user select and move the element; adding it again changes nothing.
        /// </summary>
        public void Add(FrameworkElement element)
        {
            element.MouseLeftButtonDown -= Element_MouseLeftButtonDown;
            element.MouseLeftButtonDown += Element_MouseLeftButtonDown;
        }

        /// <summary>
        /// Puts the thumbs on the corners of the selected element, or hides them when none is.
        /// </summary>
        public void UpdateSelectedElement()
        {
            for (int i = 0; i < thumbs.Count; i++)
            {
                thumbs[i].Visibility = selectedElement != null ? Visibility.Visible : Visibility.Collapsed;
                if (selectedElement == null)
                    continue;
                bool right = (Corners[i] & DragDirection.Right) != 0, bottom = (Corners[i] & DragDirection.Bottom) != 0;
                Canvas.SetLeft(thumbs[i], Canvas.GetLeft(selectedElement) + (right ? selectedElement.Width : 0) - ThumbSize / 2);
                Canvas.SetTop(thumbs[i], Canvas.GetTop(selectedElement) + (bottom ? selectedElement.Height : 0) - ThumbSize / 2);
            }
        }

        private void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement element = (FrameworkElement)sender;
            // Handled, so the press does not reach the stage, which would clear the selection.
            e.Handled = true;
            if (element != selectedElement)
            {
                SelectedElement = element;
                if (SelectedElementChanged != null)
                    SelectedElementChanged(element);
            }
            dragPoint = e.GetPosition(contentSurface);
            contentSurface.CaptureMouse();
        }

        private void Surface_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragPoint == null)
                return;
            Point point = e.GetPosition(contentSurface);
            Canvas.SetLeft(selectedElement, Canvas.GetLeft(selectedElement) + point.X - dragPoint.Value.X);
            Canvas.SetTop(selectedElement, Canvas.GetTop(selectedElement) + point.Y - dragPoint.Value.Y);
            dragPoint = point;
            moved = true;
            UpdateSelectedElement();
        }

        private void Surface_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragPoint == null)
                return;
            dragPoint = null;
            contentSurface.ReleaseMouseCapture();
            if (moved)
            {
                moved = false;
                RaiseContentSurfaceChanged();
            }
        }

        /// <summary>
        /// A left or top corner moves that edge, so the opposite edge stays where it was.
        /// </summary>
        private void Resize(DragDirection direction, double horizontalChange, double verticalChange)
        {
            if ((direction & DragDirection.Left) != 0)
            {
                Canvas.SetLeft(selectedElement, Canvas.GetLeft(selectedElement) + horizontalChange);
                horizontalChange = -horizontalChange;
            }
            if ((direction & DragDirection.Top) != 0)
            {
                Canvas.SetTop(selectedElement, Canvas.GetTop(selectedElement) + verticalChange);
                verticalChange = -verticalChange;
            }
            selectedElement.Width = Math.Max(0, selectedElement.Width + horizontalChange);
            selectedElement.Height = Math.Max(0, selectedElement.Height + verticalChange);
            UpdateSelectedElement();
        }

        private void RaiseContentSurfaceChanged()
        {
            if (ContentSurfaceChanged != null)
                ContentSurfaceChanged();
        }
    }
}
