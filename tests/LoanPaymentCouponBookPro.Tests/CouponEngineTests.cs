using LoanPaymentCouponBookPro;
using Xunit;

namespace LoanPaymentCouponBookPro.Tests;

public class CouponEngineTests
{
    [Fact]
    public void Generate_builds_month_end_dates_numbers_and_late_amounts()
    {
        var book = Books.Sample(3);

        var items = CouponEngine.Generate(book);

        Assert.Equal(new[] { new DateTime(2027, 1, 31), new DateTime(2027, 2, 28), new DateTime(2027, 3, 31) }, items.Select(x => x.DueDate));
        Assert.Equal(new[] { 101, 102, 103 }, items.Select(x => x.CouponNumber));
        Assert.Equal(new[] { 1, 2, 3 }, items.Select(x => x.PaymentNumber));
        Assert.Equal(new DateTime(2027, 3, 10), items[1].LateDate);
        Assert.Equal(102.50m, items[0].TotalIfLate);

        book.LateFeeType = LateFeeType.FlatAmount;
        book.LateFeeValue = 15m;
        Assert.Equal(115m, CouponEngine.Generate(book)[0].TotalIfLate);

        book.LateFeeType = LateFeeType.None;
        var plain = CouponEngine.Generate(book)[0];
        Assert.Null(plain.LateDate);
        Assert.Null(plain.TotalIfLate);
    }

    [Fact]
    public void Validate_refuses_a_blank_lender()
    {
        var book = Books.Sample();
        book.LenderName = "  ";

        var error = Assert.Throws<InvalidOperationException>(() => CouponEngine.Generate(book));
        Assert.Equal("Enter the lender or payee name.", error.Message);
    }
}
