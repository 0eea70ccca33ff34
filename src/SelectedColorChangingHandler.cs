/*
 * Defines a callback signature receiving the sender and a SelectedColorEventArgs instance.
 */
namespace BelviNo
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public delegate void SelectedColorChangingHandler(object sender, SelectedColorEventArgs e);
}
