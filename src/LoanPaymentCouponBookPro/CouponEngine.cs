/*
 * Turns loan coupon book settings into a list of payment coupons, one for each scheduled payment.
 * Generate first runs Validate, which throws on the first bad field. It then steps an index from
 * zero, computing each due date from the first due date and the frequency. When a late fee
 * applies, it also adds a late date and a rounded total that includes the fee. FrequencyLabel and
 * LateFeeSummary give display text for the same settings.
 */
using System;
using System.Collections.Generic;

namespace LoanPaymentCouponBookPro;

public static class CouponEngine
{
    public static List<CouponItem> Generate(CouponBookData data)
    {
        Validate(data);

        // Validate has already limited NumberOfPayments to 1 through 480, so the capacity is
        // always a small positive number.
        var result = new List<CouponItem>(data.NumberOfPayments);

        for (var i = 0; i < data.NumberOfPayments; i++)
        {
            // Each date is offset from the first due date, not from the previous coupon, so
            // month-end clamping does not carry forward: monthly from Jan 31 gives Feb 28 or 29,
            // then Mar 31.
            var dueDate = DueDateFor(data.FirstDueDate, data.PaymentFrequency, i);
            DateTime? lateDate = null;
            decimal? totalIfLate = null;

            // With no late fee, LateDate and TotalIfLate stay null on the coupon.
            if (data.LateFeeType != LateFeeType.None && data.LateAfterDays >= 0)
            {
                lateDate = dueDate.AddDays(data.LateAfterDays);
                // A percentage is applied to the payment, so 5 on a 250.00 payment gives a fee of
                // 12.50. Any other fee type adds nothing.
                var fee = data.LateFeeType switch
                {
                    LateFeeType.FlatAmount => data.LateFeeValue,
                    LateFeeType.Percentage => data.PaymentAmount * (data.LateFeeValue / 100m),
                    _ => 0m
                };

                // The sum is rounded to cents with midpoints going up in size, so 262.505 becomes
                // 262.51.
                totalIfLate = decimal.Round(data.PaymentAmount + fee, 2, MidpointRounding.AwayFromZero);
            }

            // Payment numbers start at 1, while coupon numbers continue from StartingCouponNumber,
            // so a start of 101 gives 101, 102 and so on.
            result.Add(new CouponItem(
                PaymentNumber: i + 1,
                CouponNumber: data.StartingCouponNumber + i,
                DueDate: dueDate,
                PaymentAmount: decimal.Round(data.PaymentAmount, 2, MidpointRounding.AwayFromZero),
                LateDate: lateDate,
                TotalIfLate: totalIfLate));
        }

        return result;
    }

    /// <summary>
    /// Any value not listed falls to "Monthly", which matches the monthly default in DueDateFor.
    /// </summary>
    public static string FrequencyLabel(PaymentFrequency frequency) => frequency switch
    {
        PaymentFrequency.Weekly => "Weekly",
        PaymentFrequency.EveryTwoWeeks => "Every 2 weeks",
        PaymentFrequency.Quarterly => "Quarterly",
        PaymentFrequency.Semiannual => "Every 6 months",
        PaymentFrequency.Annual => "Annual",
        _ => "Monthly"
    };

    private static DateTime DueDateFor(DateTime first, PaymentFrequency frequency, int index) => frequency switch
    {
        PaymentFrequency.Weekly => first.AddDays(index * 7),
        PaymentFrequency.EveryTwoWeeks => first.AddDays(index * 14),
        PaymentFrequency.Quarterly => first.AddMonths(index * 3),
        PaymentFrequency.Semiannual => first.AddMonths(index * 6),
        PaymentFrequency.Annual => first.AddYears(index),
        _ => first.AddMonths(index)
    };

    public static string LateFeeSummary(CouponBookData data) => data.LateFeeType switch
    {
        LateFeeType.None => "No late fee shown",
        LateFeeType.FlatAmount => $"{data.LateFeeValue:C2} late fee after {data.LateAfterDays} day(s)",
        LateFeeType.Percentage => $"{data.LateFeeValue:0.##}% late fee after {data.LateAfterDays} day(s)",
        _ => ""
    };

    /// <summary>
    /// Throws InvalidOperationException with a message for the user on the first failed check, so
    /// the order of the checks decides which message appears.
    /// </summary>
    public static void Validate(CouponBookData data)
    {
        if (string.IsNullOrWhiteSpace(data.LenderName)) throw new InvalidOperationException("Enter the lender or payee name.");
        if (string.IsNullOrWhiteSpace(data.BorrowerName)) throw new InvalidOperationException("Enter the borrower name.");
        if (string.IsNullOrWhiteSpace(data.LoanNumber)) throw new InvalidOperationException("Enter a loan or account number.");
        if (data.PaymentAmount <= 0) throw new InvalidOperationException("Payment amount must be greater than zero.");
        if (data.NumberOfPayments is < 1 or > 480) throw new InvalidOperationException("Number of payments must be from 1 through 480.");
        if (data.StartingCouponNumber < 1) throw new InvalidOperationException("Starting coupon number must be at least 1.");
        if (data.LateFeeValue < 0) throw new InvalidOperationException("Late fee cannot be negative.");
        if (data.LateAfterDays is < 0 or > 90) throw new InvalidOperationException("Late-after days must be from 0 through 90.");
        if (data.CouponsPerPage is not (3 or 4 or 6)) throw new InvalidOperationException("Coupons per page must be 3, 4, or 6.");
    }
}
