namespace LoanPaymentCouponBookPro;

// The order matches the Payment Frequency list on the coupon page.
public enum PaymentFrequency
{
    Monthly,
    Weekly,
    EveryTwoWeeks,
    Quarterly,
    Semiannual,
    Annual
}
