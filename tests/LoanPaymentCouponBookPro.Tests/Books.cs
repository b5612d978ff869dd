using System.Reflection;
using LoanPaymentCouponBookPro;
using Xunit;

// Forms and printing share one display and one printer queue, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LoanPaymentCouponBookPro.Tests;

internal static class Books
{
    public static CouponBookData Sample(int payments = 12) => new()
    {
        LenderName = "Ridgeway Lending LLC",
        PayableTo = "Ridgeway Lending",
        PaymentAddress = "PO Box 118\nSpringfield, IL 62701",
        BorrowerName = "Jordan Avery",
        LoanNumber = "LN-2041",
        PaymentAmount = 100m,
        FirstDueDate = new DateTime(2027, 1, 31),
        PaymentFrequency = PaymentFrequency.Monthly,
        NumberOfPayments = payments,
        StartingCouponNumber = 101,
        LateFeeType = LateFeeType.Percentage,
        LateFeeValue = 2.5m,
        LateAfterDays = 10,
        CouponNote = "Include this coupon.",
        CouponsPerPage = 4,
        IncludeCoverPage = true,
        ShowLateAmount = true,
        ShowBorrowerName = true,
        ShowPaymentAddress = true,
        PrintFromCoupon = 1,
        PrintThroughCoupon = payments
    };

    // Private members are reached as the form's own buttons reach them.
    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(target)!;

    public static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(target, args);
}
