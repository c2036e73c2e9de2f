using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace MireNia.ClassContent
{
    /// <summary>
    /// Places lines of a PDF report one below the other in a band of the page (between
    /// topPosition and bottomMargin, measured from the top) and starts a new page when a line does
    /// not fit. The lines are drawn with Gfx, which belongs to the page of the last line placed.
    /// </summary>
    public class LayoutHelper
    {
        private readonly PdfDocument _document;
        private readonly double _topPosition;
        private readonly double _bottomMargin;
        private PdfPage _page;
        private int _pageCount;
        private double _currentPosition;

        /// <summary>
        /// Creates the helper. No page is added until the first line is placed.
        /// </summary>
        /// <param name="document">the document pages are added to</param>
        /// <param name="topPosition">top of the band, e.g. 2.5 cm</param>
        /// <param name="bottomMargin">bottom of the band, e.g. 27.2 cm</param>
        public LayoutHelper(PdfDocument document, XUnit topPosition, XUnit bottomMargin)
        {
            _document = document;
            _topPosition = topPosition.Point;
            _bottomMargin = bottomMargin.Point;
        }

        /// <summary>
        /// Graphics of the page the last line was placed on.
        /// </summary>
        public XGraphics Gfx { get; private set; }

        /// <summary>
        /// Returns the top of the next line and moves the position down by requestedHeight. A new
        /// page is started when fewer than requiredHeight points are left in the band (a heading
        /// asks for more than its own height so it stays with the line after it), and also when
        /// the caller has added pages of its own since the last line, so that the lines follow the
        /// caller's page. Bookmarks go under outline.Outlines[outlineIndex], or under its child
        /// outlineLevel when outlineLevel is a valid child index: a heading gets a bookmark titled
        /// outlineTitle, and so does a page started in the middle of a section when outlineTitle
        /// is not empty.
        /// </summary>
        /// <param name="requestedHeight">height of the line in points</param>
        /// <param name="requiredHeight">space in points the line needs on its page</param>
        /// <param name="isHeader">true for the heading of a section</param>
        /// <param name="outline">the outline the report's bookmarks hang from</param>
        /// <param name="outlineIndex">index of the controller's bookmark in outline.Outlines</param>
        /// <param name="outlineLevel">index of the channel's bookmark under it, -1 for none</param>
        /// <param name="outlineTitle">title of the section the line belongs to</param>
        public XUnit GetLinePosition(double requestedHeight, double requiredHeight, bool isHeader,
            PdfOutline outline, int outlineIndex, int outlineLevel, string outlineTitle)
        {
            bool isNewPage = false;
            if (_page == null
                || _document.PageCount != _pageCount
                || _currentPosition + requiredHeight > _bottomMargin)
            {
                CreatePage();
                isNewPage = true;
            }

            if (isHeader || (isNewPage && !string.IsNullOrEmpty(outlineTitle)))
            {
                AddBookmark(outline, outlineIndex, outlineLevel, outlineTitle ?? string.Empty);
            }

            double position = _currentPosition;
            _currentPosition += requestedHeight;
            return XUnit.FromPoint(position);
        }

        /// <summary>
        /// Adds a page at the end of the document, gives Gfx to it and moves the position to the
        /// top of the band.
        /// </summary>
        private void CreatePage()
        {
            // The graphics of the previous page is finished before the next page gets its own.
            Gfx?.Dispose();
            _page = _document.AddPage();
            _pageCount = _document.PageCount;
            Gfx = XGraphics.FromPdfPage(_page);
            _currentPosition = _topPosition;
        }

        /// <summary>
        /// Adds a bookmark to the current page under the controller's bookmark, or under the
        /// channel's one below it. Nothing is added when the controller's bookmark does not exist.
        /// </summary>
        private void AddBookmark(PdfOutline outline, int outlineIndex, int outlineLevel, string title)
        {
            if (outline == null || outlineIndex < 0 || outlineIndex >= outline.Outlines.Count) return;

            PdfOutline parent = outline.Outlines[outlineIndex];
            if (outlineLevel >= 0 && outlineLevel < parent.Outlines.Count)
            {
                parent = parent.Outlines[outlineLevel];
            }
            parent.Outlines.Add(title, _page, true);
        }
    }
}
