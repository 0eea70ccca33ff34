namespace BelviNo
{
    /// <summary>
    /// Specifies the <see cref="T:System.Windows.Controls.Primitives.Thumb"/> drag direction in case of horizontal and vertical sizing.
    /// </summary>
    public enum DragDirection
    {
        /// <summary>
        /// Values are distinct bits, so a corner drag can be expressed by OR-ing two flags, e.g.
        /// Top | Left = 0x03.
        /// </summary>
        Top = 0x01,
        Left = 0x02,
        Right = 0x04,
        Bottom = 0x08,
    }
}
