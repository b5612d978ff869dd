using System;

namespace LoanPaymentCouponBookPro;

// PaymentNumber counts the schedule from 1; CouponNumber starts at StartingCouponNumber.
public sealed record CouponItem(
    int PaymentNumber,
    int CouponNumber,
    DateTime DueDate,
    decimal PaymentAmount,
    DateTime? LateDate,
    decimal? TotalIfLate);
