using System;

namespace LoanPaymentCouponBookPro;

// One coupon book as the form holds it and a .couponbook file stores it.
public sealed class CouponBookData
{
    public string LenderName { get; set; } = "";
    public string PayableTo { get; set; } = "";
    public string PaymentAddress { get; set; } = "";
    public string Phone { get; set; } = "";
    public string PaymentWebsite { get; set; } = "";
    public string BorrowerName { get; set; } = "";
    public string BorrowerAddress { get; set; } = "";
    public string LoanNumber { get; set; } = "";
    public decimal PaymentAmount { get; set; }
    public DateTime FirstDueDate { get; set; }
    public PaymentFrequency PaymentFrequency { get; set; }
    public int NumberOfPayments { get; set; }
    public int StartingCouponNumber { get; set; }
    public LateFeeType LateFeeType { get; set; }
    public decimal LateFeeValue { get; set; }
    public int LateAfterDays { get; set; }
    public string CouponNote { get; set; } = "";
    public int CouponsPerPage { get; set; }
    public bool IncludeCoverPage { get; set; }
    public bool ShowLateAmount { get; set; }
    public bool ShowBorrowerName { get; set; }
    public bool ShowPaymentAddress { get; set; }
    public int PrintFromCoupon { get; set; }
    public int PrintThroughCoupon { get; set; }
}
