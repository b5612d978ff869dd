namespace LoanPaymentCouponBookPro;

// The order matches the Late Fee list on the coupon page.
public enum LateFeeType
{
    None,
    FlatAmount,
    Percentage
}
