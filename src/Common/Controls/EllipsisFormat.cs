using System;

namespace DalnoVan.Common.Controls
{
    /// <summary>
    /// Where <see cref="BAEllipsisLabel"/> puts the "..." when its text is too wide.
    /// </summary>
    [Flags]
    public enum EllipsisFormat
    {
        /// <summary>Text is not shortened.</summary>
        None = 0,
        /// <summary>The end of the text is cut.</summary>
        End = 1,
        /// <summary>The start of the text is cut.</summary>
        Start = 2,
        /// <summary>The middle of the text is cut (Start and End together).</summary>
        Middle = Start | End,
        /// <summary>The file name after the last path separator is kept whole.</summary>
        Path = 4,
        /// <summary>Cuts fall between words, never inside one.</summary>
        Word = 8
    }
}
