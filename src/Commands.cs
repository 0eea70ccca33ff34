using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BelviNo
{
    /// <summary>
    /// Deletes the cards it is given, or else the selection it holds.
    /// </summary>
    public class DeleteCardCommand : ICommand
    {
        private IList selectedCards;

        public IList SelectedCards
        {
            get { return selectedCards; }
            set
            {
                selectedCards = value;
                if (CanExecuteChanged != null)
                    CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            IList cards = parameter as IList ?? SelectedCards;
            return cards != null && cards.Count > 0;
        }

        public void Execute(object parameter)
        {
            IList cards = parameter as IList ?? SelectedCards;
            if (CanExecute(cards))
                App.Instance.MainContent.DeleteCards(cards);
        }
    }

    /// <summary>
    /// Base of the commands that act on the element selected in a designer.
    /// </summary>
    public abstract class AssetCommand : ICommand
    {
        private FrameworkElement element;

        public FrameworkElement Element
        {
            get { return element; }
            set
            {
                element = value;
                if (CanExecuteChanged != null)
                    CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        public CardFaceDesigner Designer { get; set; }

        public event EventHandler CanExecuteChanged;

        public virtual bool CanExecute(object parameter)
        {
            return Element != null && Designer != null;
        }

        public abstract void Execute(object parameter);
    }

    /// <summary>
    /// Removes the selected element from its face.
    /// </summary>
    public class DeleteAssetCommand : AssetCommand
    {
        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
                Designer.RemoveElement(Element);
        }
    }

    /// <summary>
    /// Fits the selected image to the stage.
    /// </summary>
    public class FitAssetCommand : AssetCommand
    {
        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && Element is ImageAsset;
        }

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                ((ImageAsset)Element).FitToSize(Designer.CanvasSize);
                Designer.UpdateSelectedElement();
                Designer.BuildThumbnail();
            }
        }
    }

    /// <summary>
    /// Inserts the symbol it is given at the selection of the selected text box.
    /// </summary>
    public class InsertSymbolCommand : AssetCommand
    {
        public override bool CanExecute(object parameter)
        {
            return Element is RichTextBox && parameter != null;
        }

        public override void Execute(object parameter)
        {
            if (CanExecute(parameter))
                ((RichTextBox)Element).Selection.Text = parameter.ToString();
        }
    }
}
