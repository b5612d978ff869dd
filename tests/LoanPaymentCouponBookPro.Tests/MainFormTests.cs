using LoanPaymentCouponBookPro;
using Xunit;

namespace LoanPaymentCouponBookPro.Tests;

public class MainFormTests
{
    [Fact]
    public void Start_then_New_after_Open_puts_the_defaults_back()
    {
        using var form = new MainForm();
        form.Show();
        Assert.Equal("●  EVALUATION", Books.Get<Label>(form, "_licenseBadge").Text);

        var book = Books.Sample(24);
        book.PaymentFrequency = PaymentFrequency.Weekly;
        book.CouponsPerPage = 6;
        Books.Call(form, "LoadForm", book);
        Assert.Equal(24, Books.Get<DataGridView>(form, "_previewGrid").Rows.Count);

        Books.Call(form, "ResetForm");

        Assert.Equal("", Books.Get<TextBox>(form, "_lenderName").Text);
        Assert.Equal(1000m, Books.Get<NumericUpDown>(form, "_paymentAmount").Value);
        Assert.Equal(0, Books.Get<ComboBox>(form, "_paymentFrequency").SelectedIndex);
        Assert.Equal(12m, Books.Get<NumericUpDown>(form, "_numberPayments").Value);
        Assert.Equal(2, Books.Get<ComboBox>(form, "_lateFeeType").SelectedIndex);
        Assert.Equal("4", Books.Get<ComboBox>(form, "_couponsPerPage").SelectedItem);
        Assert.Equal(1m, Books.Get<NumericUpDown>(form, "_printFrom").Value);
        Assert.Equal(12m, Books.Get<NumericUpDown>(form, "_printThrough").Value);
        Assert.Empty(Books.Get<DataGridView>(form, "_previewGrid").Rows.Cast<DataGridViewRow>());
        Assert.Null(Books.Get<string?>(form, "_currentFile"));
    }
}
