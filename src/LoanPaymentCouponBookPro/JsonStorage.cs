/*
 * Saves and loads coupon book settings as indented JSON files, with one shared options object for
 * both directions.
 */
using System;
using System.IO;
using System.Text.Json;

namespace LoanPaymentCouponBookPro;

public static class JsonStorage
{
    private static readonly JsonSerializerOptions Options = new()
    {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true
    };

    public static void Save(string path, CouponBookData data) =>
        File.WriteAllText(path, JsonSerializer.Serialize(data, Options));

    /// <summary>
    /// JSON that deserializes to null, such as the literal null, is turned into an error.
    /// </summary>
    public static CouponBookData Load(string path) =>
        JsonSerializer.Deserialize<CouponBookData>(File.ReadAllText(path), Options)
        ?? throw new InvalidOperationException("The coupon book file could not be read.");
}
