using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace BelviNo
{
  public partial class TitleBar : UserControl
  {
    public TitleBar()
    {
      InitializeComponent();
    }

    private void BtnCloseApp_Click(object sender, RoutedEventArgs e)
    {
      Application.Current.MainWindow.Close();
    }

    private void BtnMaxRestore_Click(object sender, RoutedEventArgs e)
    {
      if (Application.Current.MainWindow.WindowState == WindowState.Maximized)
        {
          Application.Current.MainWindow.WindowState = WindowState.Normal;
        }
      else
        {
          Application.Current.MainWindow.WindowState = WindowState.Maximized;
        }
    }

    private void BtnMinimizeApp_Click(object sender, RoutedEventArgs e)
    {
      Application.Current.MainWindow.WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Holds the first click of a possible double click; null means no click is pending.
    /// </summary>
    DateTime? LastClick;

    private void MoveWindow(object Sender, MouseButtonEventArgs E)
    {
      if (LastClick != null)
        {
          DateTime? Now = DateTime.Now;

          TimeSpan? Diff = Now - LastClick;

          // Two presses within 700 ms count as a double click and toggle maximise, and the pending
          // click is cleared so a third press starts a new pair; a later press starts a new pair
          // itself.
          if (Diff <= TimeSpan.FromMilliseconds(700))
            {
              BtnMaxRestore_Click(null, null);
              LastClick = null;
            }
          else
            {
              LastClick = Now;
            }
        }
      else
        {
          LastClick = DateTime.Now;
        }

      // DragMove is only attempted out of browser with elevated permissions; otherwise clicks
      // still toggle maximise but the window does not move.
      if (Application.Current.IsRunningOutOfBrowser && Application.Current.HasElevatedPermissions)
        {
          Application.Current.MainWindow.DragMove();
        }
    }
  }
}
