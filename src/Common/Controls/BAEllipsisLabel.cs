/*
 * Draws Text shortened with an ellipsis so it fits the padded client width, while Text keeps the
 * full string. OnPaint turns TextAlign into TextFormatFlags and gives Compact a test that measures
 * a candidate with TextRenderer against the bounds. For paths, Compact shortens only the part
 * before the last separator. Shorten binary-searches how many characters to keep, and Cut places
 * the ellipsis at the end, start or middle and, with Word, drops partial words.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DalnoVan.Common.Controls
{
    /// <summary>
    /// A label that draws its text shortened with "..." where <see cref="AutoEllipsis"/> says, so
    /// that it fits the label's width. Text keeps the full string.
    /// </summary>
    public class BAEllipsisLabel : Label
    {
        /// <summary>
        /// Inserted by Cut at the cut point, and returned alone by Compact when no shortened form
        /// fits.
        /// </summary>
        internal const string EllipsisText = "...";

        private EllipsisFormat autoEllipsis = EllipsisFormat.None;

        public BAEllipsisLabel()
        {
            // ResizeRedraw because the cut depends on the width; without it a resize could leave
            // text shortened for the old size.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// How the text is shortened; None draws it as a plain label does.
        /// </summary>
        public new EllipsisFormat AutoEllipsis
        {
            get { return autoEllipsis; }
            set
            {
                autoEllipsis = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (autoEllipsis == EllipsisFormat.None)
            {
                base.OnPaint(e);
                return;
            }

            // The same flags drive measuring and drawing, so text that measured as fitting is
            // drawn the same way; NoPrefix keeps '&' literal and SingleLine makes width the only
            // limit.
            TextFormatFlags flags = TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding | AlignmentFlags(TextAlign);
            // Client area less Padding; e.g. 200 wide with 4 on each side gives 192.
            Rectangle bounds = new Rectangle(Padding.Left, Padding.Top,
                ClientSize.Width - Padding.Horizontal, ClientSize.Height - Padding.Vertical);
            Graphics g = e.Graphics;
            string shown = Compact(Text, autoEllipsis, delegate(string s)
            {
                return TextRenderer.MeasureText(g, s, Font, new Size(int.MaxValue, bounds.Height), flags).Width <= bounds.Width;
            });
            TextRenderer.DrawText(g, shown, Font, bounds, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }

        /// <summary>
        /// Left and Top are the defaults, so only centre/right and middle/bottom are tested;
        /// MiddleRight gives Right | VerticalCenter.
        /// </summary>
        private static TextFormatFlags AlignmentFlags(ContentAlignment align)
        {
            TextFormatFlags flags = TextFormatFlags.Left;
            if ((align & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                flags = TextFormatFlags.HorizontalCenter;
            else if ((align & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                flags = TextFormatFlags.Right;

            if ((align & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
                flags |= TextFormatFlags.VerticalCenter;
            else if ((align & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
                flags |= TextFormatFlags.Bottom;
            return flags;
        }

        /// <summary>
        /// The longest shortened form of text that fits, cut as format says. Text that fits, or a
        /// format without Start or End, comes back unchanged. With Path the part after the last
        /// separator stays whole while it can.
        /// </summary>
        internal static string Compact(string text, EllipsisFormat format, Func<string, bool> fits)
        {
            // Middle masks the Start and End bits, so a format with neither leaves the text as it
            // is.
            if (string.IsNullOrEmpty(text) || (format & EllipsisFormat.Middle) == 0 || fits(text))
                return text;

            if ((format & EllipsisFormat.Path) != 0)
            {
                int sep = text.LastIndexOfAny(new char[] { '\\', '/' });
                // sep > 0 skips a path whose only separator is the first character, which would
                // leave nothing to shorten before it.
                if (sep > 0)
                {
                    string file = text.Substring(sep);
                    // Only the folder part is shortened, but each candidate is tested with the
                    // file part appended; null when even '...' plus the file does not fit.
                    string dir = Shorten(text.Substring(0, sep), format, delegate(string s) { return fits(s + file); });
                    if (dir != null)
                        return dir + file;
                }
            }
            // Whole-text fallback; the bare '...' is returned even if it does not fit.
            return Shorten(text, format, fits) ?? EllipsisText;
        }

        // Binary search for the most characters kept; null when not even the bare "..." fits.
        private static string Shorten(string text, EllipsisFormat format, Func<string, bool> fits)
        {
            string best = null;
            // keep runs from 0 to Length - 1; the full length is left out because Compact already
            // found the whole text too wide.
            int low = 0, high = text.Length - 1;
            while (low <= high)
            {
                int keep = (low + high) / 2;
                string candidate = Cut(text, format, keep);
                // On a fit, remember it and try keeping more, else try fewer; e.g. 10 characters:
                // keep 4 fits, 7 fails, 5 fits, 6 fails, so 5 are kept.
                if (fits(candidate))
                {
                    best = candidate;
                    low = keep + 1;
                }
                else
                {
                    high = keep - 1;
                }
            }
            return best;
        }

        private static string Cut(string text, EllipsisFormat format, int keep)
        {
            bool words = (format & EllipsisFormat.Word) != 0;
            int leftCount, rightCount;
            switch (format & EllipsisFormat.Middle)
            {
                case EllipsisFormat.End:
                    leftCount = keep;
                    rightCount = 0;
                    break;
                case EllipsisFormat.Start:
                    leftCount = 0;
                    rightCount = keep;
                    break;
                default:
                    // Middle puts the extra character on the left; keep 5 gives 3 left and 2
                    // right.
                    leftCount = (keep + 1) / 2;
                    rightCount = keep / 2;
                    break;
            }

            // keep < Length, so both substrings and the indexes tested below stay in range.
            string left = text.Substring(0, leftCount);
            string right = text.Substring(text.Length - rightCount);
            if (words)
            {
                // A part that ends inside a word loses that word; the separator stays.
                if (leftCount > 0 && !IsBreak(text[leftCount - 1]) && !IsBreak(text[leftCount]))
                {
                    // Walks back to the last break character, which stays in the left part; 'hello
                    // world' with leftCount 8 becomes 'hello ', then 'hello' after trimming, and
                    // with no break left becomes empty.
                    int i = leftCount - 1;
                    while (i >= 0 && !IsBreak(text[i])) i--;
                    left = text.Substring(0, i + 1);
                }
                int start = text.Length - rightCount;
                if (rightCount > 0 && !IsBreak(text[start - 1]) && !IsBreak(text[start]))
                {
                    // Walks forward past the rest of the word, so the right part starts at its
                    // next break character.
                    int j = start;
                    while (j < text.Length && !IsBreak(text[j])) j++;
                    right = text.Substring(j);
                }
                left = left.TrimEnd();
                right = right.TrimStart();
            }
            return left + EllipsisText + right;
        }

        private static bool IsBreak(char c)
        {
            return char.IsWhiteSpace(c) || char.IsPunctuation(c) || char.IsSymbol(c);
        }
    }
}
