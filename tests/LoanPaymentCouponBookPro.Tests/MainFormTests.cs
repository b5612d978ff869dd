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

    [Fact]
    public void Open_and_Generate_keep_the_print_range_within_the_book()
    {
        using var form = new MainForm();
        var from = Books.Get<NumericUpDown>(form, "_printFrom");
        var through = Books.Get<NumericUpDown>(form, "_printThrough");

        Books.Call(form, "LoadForm", Books.Sample(6));
        var saved = Books.Sample(24);
        saved.PrintFromCoupon = 13;
        Books.Call(form, "LoadForm", saved);
        Assert.Equal((13m, 24m), (from.Value, through.Value));

        var small = Books.Sample(12);
        small.PrintFromCoupon = 10;
        Books.Call(form, "LoadForm", small);
        Books.Get<NumericUpDown>(form, "_numberPayments").Value = 6;
        Books.Call(form, "GeneratePreview", false);
        Assert.Equal((1m, 6m), (from.Value, through.Value));
    }
}
