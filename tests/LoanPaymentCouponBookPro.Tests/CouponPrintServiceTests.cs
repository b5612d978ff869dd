using System.Drawing.Printing;
using LoanPaymentCouponBookPro;
using Xunit;

namespace LoanPaymentCouponBookPro.Tests;

public class CouponPrintServiceTests
{
    [Fact]
    public void Pages_hold_the_cover_and_the_range_at_the_chosen_count_per_page()
    {
        var book = Books.Sample();
        book.PrintFromCoupon = 3;
        book.PrintThroughCoupon = 10;

        Assert.Equal(3, PageCount(book));

        book.CouponsPerPage = 6;
        book.IncludeCoverPage = false;
        Assert.Equal(2, PageCount(book));
    }

    // Prints twice, as the preview and then its print button do; both runs must give the same pages.
    private static int PageCount(CouponBookData book)
    {
        using var service = new CouponPrintService(book, CouponEngine.Generate(book));
        var document = Books.Get<PrintDocument>(service, "_document");
        var counts = new List<int>();
        for (var run = 0; run < 2; run++)
        {
            var controller = new PreviewPrintController();
            document.PrintController = controller;
            document.Print();
            counts.Add(controller.GetPreviewPageInfo().Length);
        }

        Assert.Equal(counts[0], counts[1]);
        return counts[0];
    }
}
