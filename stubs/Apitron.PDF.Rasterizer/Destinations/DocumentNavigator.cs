// Part of the stand-in for Apitron PDF Rasterizer: the document's navigator, which keeps the page a
// viewer shows and moves it on or back.
using System;

namespace Apitron.PDF.Rasterizer.Destinations
{
    public class DocumentNavigator
    {
        private readonly int m_PageCount;

        internal DocumentNavigator(int pageCount)
        {
            m_PageCount = pageCount;
        }

        /// <summary>The 0-based index of the current page.</summary>
        public int CurrentIndex { get; private set; }

        /// <summary>Raised when the current page has changed.</summary>
        public event EventHandler CurrentIndexChanged;

        /// <summary>Moves to the next page; on the last page it stays there.</summary>
        public void MoveForward()
        {
            MoveTo(CurrentIndex + 1);
        }

        /// <summary>Moves to the previous page; on the first page it stays there.</summary>
        public void MoveBackward()
        {
            MoveTo(CurrentIndex - 1);
        }

        /// <summary>Moves to the page with the 0-based index, kept within the document.</summary>
        internal void MoveTo(int index)
        {
            index = Math.Max(0, Math.Min(index, m_PageCount - 1));
            if (index != CurrentIndex)
            {
                CurrentIndex = index;
                CurrentIndexChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
