// Stand-in for Silverlight 5's RichTextBox and its document model (System.Windows.Documents):
// paragraphs of runs, a selection over the text that reads and applies formatting.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows.Documents
{
    public enum LogicalDirection { Backward, Forward }

    public abstract class TextElement : DependencyObject
    {
        public static readonly DependencyProperty FontFamilyProperty = DependencyProperty.Register("FontFamily", typeof(FontFamily), typeof(TextElement), null);
        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.Register("FontSize", typeof(double), typeof(TextElement), new PropertyMetadata(11.0));
        public static readonly DependencyProperty ForegroundProperty = DependencyProperty.Register("Foreground", typeof(Brush), typeof(TextElement), null);
        public static readonly DependencyProperty FontWeightProperty = DependencyProperty.Register("FontWeight", typeof(FontWeight), typeof(TextElement), new PropertyMetadata(FontWeights.Normal));
        public static readonly DependencyProperty FontStyleProperty = DependencyProperty.Register("FontStyle", typeof(FontStyle), typeof(TextElement), new PropertyMetadata(FontStyles.Normal));

        public FontFamily FontFamily { get => (FontFamily)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Brush Foreground { get => (Brush)GetValue(ForegroundProperty); set => SetValue(ForegroundProperty, value); }
        public FontWeight FontWeight { get => (FontWeight)GetValue(FontWeightProperty); set => SetValue(FontWeightProperty, value); }
        public FontStyle FontStyle { get => (FontStyle)GetValue(FontStyleProperty); set => SetValue(FontStyleProperty, value); }

        internal static readonly DependencyProperty[] Formatting = { FontFamilyProperty, FontSizeProperty, ForegroundProperty, FontWeightProperty, FontStyleProperty, Inline.TextDecorationsProperty };

        internal virtual RichTextBox Box => null;

        internal override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) => Box?.RaiseContentChanged();

        // A value set here, or failing that on the paragraph, or the box's own.
        internal object Effective(DependencyProperty dp)
        {
            object v = ReadLocalValue(dp);
            if (v == DependencyProperty.UnsetValue && this is Inline i && i.Paragraph != null) v = i.Paragraph.ReadLocalValue(dp);
            if (v == DependencyProperty.UnsetValue && Box != null && DependencyProperty.Find(typeof(RichTextBox), dp.Name) is DependencyProperty bp) v = Box.GetValue(bp);
            return v == DependencyProperty.UnsetValue ? null : v;
        }
    }

    public abstract class Block : TextElement
    {
        internal RichTextBox owner;
        internal override RichTextBox Box => owner;
    }

    public abstract class Inline : TextElement
    {
        public static readonly DependencyProperty TextDecorationsProperty = DependencyProperty.Register("TextDecorations", typeof(TextDecorationCollection), typeof(Inline), null);
        public TextDecorationCollection TextDecorations { get => (TextDecorationCollection)GetValue(TextDecorationsProperty); set => SetValue(TextDecorationsProperty, value); }
        internal Paragraph Paragraph;
        internal override RichTextBox Box => Paragraph?.owner;
    }

    [ContentProperty("Text")]
    public class Run : Inline
    {
        private string text = "";
        public string Text { get => text; set { text = value ?? ""; Box?.RaiseContentChanged(); } }
    }

    public class BlockCollection : PresentationFrameworkCollection<Block>
    {
        private readonly RichTextBox owner;
        internal BlockCollection(RichTextBox owner) { this.owner = owner; }
        internal override void Added(Block item) { item.owner = owner; owner.RaiseContentChanged(); }
        internal override void Removed(Block item) { item.owner = null; owner.RaiseContentChanged(); }
    }

    public class InlineCollection : PresentationFrameworkCollection<Inline>
    {
        private readonly Paragraph owner;
        internal InlineCollection(Paragraph owner) { this.owner = owner; }
        internal override void Added(Inline item) { item.Paragraph = owner; owner.Box?.RaiseContentChanged(); }
        internal override void Removed(Inline item) { item.Paragraph = null; owner.Box?.RaiseContentChanged(); }
    }

    [ContentProperty("Inlines")]
    public class Paragraph : Block
    {
        public Paragraph() { Inlines = new InlineCollection(this); }
        public InlineCollection Inlines { get; }
        internal string Text => string.Concat(Inlines.OfType<Run>().Select(r => r.Text));
    }

    public class TextPointer
    {
        internal readonly RichTextBox owner;
        internal readonly int offset;
        internal TextPointer(RichTextBox owner, int offset) { this.owner = owner; this.offset = Math.Max(0, Math.Min(offset, owner.TextLength)); }
        /// <summary>
        /// The direction argument is ignored, and the offset counts characters, with one for each
        /// paragraph break, and is clamped into the content. Silverlight counts element edges as
        /// symbols too, and gives null when the offset falls outside the content.
        /// </summary>
        public TextPointer GetPositionAtOffset(int offset, LogicalDirection direction) => new TextPointer(owner, this.offset + offset);
    }

    // The selection, counted in characters of the text with one break between paragraphs.
    public sealed class TextSelection
    {
        private readonly RichTextBox box;
        private int start, end;
        internal TextSelection(RichTextBox box) { this.box = box; }

        public TextPointer Start => new TextPointer(box, start);
        public TextPointer End => new TextPointer(box, end);

        public string Text
        {
            get { var t = string.Join("\r", box.Blocks.OfType<Paragraph>().Select(p => p.Text)); return t.Substring(Math.Min(start, t.Length), Math.Min(end, t.Length) - Math.Min(start, t.Length)); }
            set { box.Replace(start, end, value ?? ""); start = end = start + (value ?? "").Length; box.RaiseSelectionChanged(); }
        }

        public void Select(TextPointer anchorPosition, TextPointer movingPosition)
        {
            start = Math.Min(anchorPosition.offset, movingPosition.offset);
            end = Math.Max(anchorPosition.offset, movingPosition.offset);
            box.RaiseSelectionChanged();
        }

        internal void Clamp() { start = Math.Min(start, box.TextLength); end = Math.Min(end, box.TextLength); }

        public object GetPropertyValue(DependencyProperty formattingProperty)
        {
            var runs = box.RunsIn(start, end).ToList();
            if (runs.Count == 0) return box.GetValue(DependencyProperty.Find(typeof(RichTextBox), formattingProperty.Name) ?? formattingProperty);
            var values = runs.Select(r => r.Effective(formattingProperty)).Distinct().ToList();
            return values.Count == 1 ? values[0] : DependencyProperty.UnsetValue;
        }

        public void ApplyPropertyValue(DependencyProperty formattingProperty, object value)
        {
            if (start == end) return;
            box.SplitAt(start);
            box.SplitAt(end);
            box.Batch(() => { foreach (var r in box.RunsIn(start, end).ToList()) r.SetValue(formattingProperty, value); });
        }
    }

    public class ContentChangedEventArgs : EventArgs { }

    public delegate void ContentChangedEventHandler(object sender, ContentChangedEventArgs e);
}

namespace System.Windows.Controls
{
    [ContentProperty("Blocks")]
    public class RichTextBox : Control
    {
        private int batch;
        private bool changedInBatch;

        public RichTextBox()
        {
            Blocks = new BlockCollection(this);
            Selection = new TextSelection(this);
        }

        public BlockCollection Blocks { get; }
        public TextSelection Selection { get; }
        public TextPointer ContentStart => new TextPointer(this, 0);
        public TextPointer ContentEnd => new TextPointer(this, TextLength);
        /// <summary>
        /// IsReadOnly and TextWrapping are plain properties here, with no registered dependency
        /// property, unlike Silverlight's RichTextBox. Styles and bindings that look properties up
        /// by name therefore find nothing for them, and IsReadOnly is not checked when the text
        /// changes.
        /// </summary>
        public bool IsReadOnly { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public event ContentChangedEventHandler ContentChanged;
        public event RoutedEventHandler SelectionChanged;

        public void SelectAll() => Selection.Select(ContentStart, ContentEnd);

        internal int TextLength => Math.Max(0, Blocks.OfType<Paragraph>().Sum(p => p.Text.Length + 1) - 1);

        internal void RaiseContentChanged()
        {
            if (batch > 0) { changedInBatch = true; return; }
            Selection.Clamp();
            ContentChanged?.Invoke(this, new ContentChangedEventArgs());
        }

        internal void RaiseSelectionChanged() => SelectionChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this });

        internal void Batch(Action a)
        {
            batch++;
            try { a(); } finally { batch--; }
            if (batch == 0 && changedInBatch) { changedInBatch = false; RaiseContentChanged(); }
        }

        // Runs with their first offset in the text.
        private IEnumerable<(Run run, int at)> Runs()
        {
            int at = 0;
            foreach (var p in Blocks.OfType<Paragraph>())
            {
                foreach (var r in p.Inlines.OfType<Run>()) { yield return (r, at); at += r.Text.Length; }
                at++;
            }
        }

        internal IEnumerable<Run> RunsIn(int start, int end) =>
            Runs().Where(x => start == end ? x.at <= start && start <= x.at + x.run.Text.Length : x.at < end && start < x.at + x.run.Text.Length).Select(x => x.run).Take(start == end ? 1 : int.MaxValue);

        internal void SplitAt(int offset)
        {
            var hit = Runs().FirstOrDefault(x => x.at < offset && offset < x.at + x.run.Text.Length);
            if (hit.run == null) return;
            Batch(() =>
            {
                var second = Copy(hit.run, hit.run.Text.Substring(offset - hit.at));
                hit.run.Text = hit.run.Text.Substring(0, offset - hit.at);
                var inlines = hit.run.Paragraph.Inlines;
                inlines.Insert(inlines.IndexOf(hit.run) + 1, second);
            });
        }

        private static Run Copy(Run from, string text)
        {
            var r = new Run { Text = text };
            foreach (var dp in TextElement.Formatting)
                if (from.ReadLocalValue(dp) != DependencyProperty.UnsetValue) r.SetValue(dp, from.ReadLocalValue(dp));
            return r;
        }

        // Replaces the text between two offsets; the new text takes the formatting before it.
        internal void Replace(int start, int end, string text) => Batch(() =>
        {
            if (!Blocks.OfType<Paragraph>().Any()) Blocks.Add(new Paragraph());
            SplitAt(start);
            SplitAt(end);
            var paragraphs = Blocks.OfType<Paragraph>().ToList();
            int at = 0, breaks = 0;
            Paragraph first = null;
            foreach (var p in paragraphs)
            {
                int pEnd = at + p.Text.Length;
                if (first == null && start <= pEnd) first = p;
                if (first != null && start <= pEnd && pEnd < end) breaks++;
                if (first == null) at = pEnd + 1;
                else if (p != first) break;
            }
            if (start != end) foreach (var r in RunsIn(start, end).ToList()) r.Paragraph.Inlines.Remove(r);
            int next = paragraphs.IndexOf(first) + 1;
            for (; breaks > 0; breaks--)
            {
                var p = paragraphs[next++];
                foreach (var r in p.Inlines.ToList()) { p.Inlines.Remove(r); first.Inlines.Add(r); }
                Blocks.Remove(p);
            }
            int inside = start - at, pos = 0;
            Run before = null;
            foreach (var r in first.Inlines.OfType<Run>())
            {
                if (pos >= inside) break;
                pos += r.Text.Length;
                before = r;
            }
            var head = first.Inlines.OfType<Run>().FirstOrDefault();
            if (before != null) before.Text += text;
            else if (head != null) head.Text = text + head.Text;
            else first.Inlines.Add(new Run { Text = text });
        });
    }
}
