/*
 * Presents a slice of another paginator's pages as its own document. The constructor turns a
 * one-based page range into zero-based bounds, capped at the source's last page. GetPage shifts
 * each requested number by the first bound. A fixed page is rebuilt into a new visual from its
 * child elements, and any other page is returned as is.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Cascade.View
{
  public class PageRangeDocumentPaginator : DocumentPaginator
  {
    private int first;
    private int last;
    private DocumentPaginator paginator;

    public PageRangeDocumentPaginator(DocumentPaginator paginator, PageRange pageRange)
    {
      this.first = pageRange.PageFrom - 1;
      this.last = pageRange.PageTo - 1;
      this.paginator = paginator;
      // Caps the end at the source's last page: range 3–5 on a 4-page source gives first 2 and
      // last 3.
      this.last = Math.Min(this.last, paginator.PageCount - 1);
    }

    public override DocumentPage GetPage(int pageNumber)
    {
      // Page 0 of this paginator is page `first` of the source.
      DocumentPage page = this.paginator.GetPage(pageNumber + this.first);
      ContainerVisual containerVisual = new ContainerVisual();
      if (page.Visual is FixedPage)
      {
        foreach (object obj in ((FixedPage) page.Visual).Children)
        {
          // The element may sit behind a non-public _uiElement member; without one, the child
          // itself is used.
          PropertyInfo property = obj.GetType().GetProperty("_uiElement", BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic);
          UIElement uiElement = property != null ? (UIElement) property.GetValue(obj, null) : obj as UIElement;
          if (uiElement == null)
            continue;
          FieldInfo field = uiElement.GetType().GetField("PersistId", BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic);
          if (field != null)
          {
            field.SetValue(uiElement, null);
            containerVisual.Children.Add(uiElement);
          }
        }
        return new DocumentPage(containerVisual, page.Size, page.BleedBox, page.ContentBox);
      }
      return page;
    }

    public override bool IsPageCountValid => this.paginator.IsPageCountValid;

    /// <summary>
    /// Zero when the start lies past the source or past the end; otherwise the span counts both
    /// ends, so first 2 and last 3 give 2 pages.
    /// </summary>
    public override int PageCount => this.first > this.paginator.PageCount - 1 || this.first > this.last ? 0 : this.last - this.first + 1;

    public override Size PageSize
    {
      get => this.paginator.PageSize;
      set => this.paginator.PageSize = value;
    }

    public override IDocumentPaginatorSource Source => this.paginator.Source;
  }
}
