using System;

namespace LoanPaymentCouponBookPro;

// CouponPageNumber is the coupon's 1-based place in the schedule; CouponNumber is what is printed.
public sealed record CouponItem(
    int CouponPageNumber,
    int CouponNumber,
    DateTime DueDate,
    decimal PaymentAmount,
    DateTime? LateDate,
    decimal? TotalIfLate);
