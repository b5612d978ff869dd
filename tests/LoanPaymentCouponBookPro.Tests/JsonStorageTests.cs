using LoanPaymentCouponBookPro;
using Xunit;

namespace LoanPaymentCouponBookPro.Tests;

public class JsonStorageTests
{
    [Fact]
    public void Save_then_Load_gives_the_same_book_and_null_is_refused()
    {
        var path = Path.GetTempFileName();
        try
        {
            var book = Books.Sample();
            book.PaymentFrequency = PaymentFrequency.Quarterly;
            book.LateFeeValue = 12.345m;

            JsonStorage.Save(path, book);
            var loaded = JsonStorage.Load(path);

            Assert.Equal(PaymentFrequency.Quarterly, loaded.PaymentFrequency);
            Assert.Equal(LateFeeType.Percentage, loaded.LateFeeType);
            Assert.Equal(12.345m, loaded.LateFeeValue);
            Assert.Equal(book.PaymentAddress, loaded.PaymentAddress);
            Assert.Equal(book.FirstDueDate, loaded.FirstDueDate);
            Assert.Equal(book.PrintThroughCoupon, loaded.PrintThroughCoupon);

            File.WriteAllText(path, "null");
            Assert.Throws<InvalidOperationException>(() => JsonStorage.Load(path));
        }
        finally
        {
            File.Delete(path);
        }
    }
}
