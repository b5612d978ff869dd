/*
 * Ties registration to an installation ID stored under the current user's registry.
 * GetInstallationId reuses a stored ID in the expected shape or creates and stores a random one.
 * GeneratePasscode hashes that ID with a fixed secret into a 12-digit code grouped four by four.
 * Register stores a code only after IsValid matches it against this installation's code, and
 * IsRegistered repeats that check on the stored value each time it is called.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.Win32;

namespace LoanPaymentCouponBookPro;

public static class LicenseManager
{
    private const string RegistryPath = @"Software\WelnoRio\Loan Payment Coupon Book Pro";
    private const string PasscodeSecret = "YOUR-PASSCODE-SECRET";
    private const string Alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

    public static string GetInstallationId()
    {
        // CreateSubKey opens the key or creates it, so even reading the ID can create the key.
        using var key = Registry.CurrentUser.CreateSubKey(RegistryPath);
        var existing = key?.GetValue("InstallationId")?.ToString();

        if (IsInstallationId(existing))
            return existing!.ToUpperInvariant();

        var generated = MakeInstallationId();
        key?.SetValue("InstallationId", generated);
        return generated;
    }

    public static bool IsRegistered()
    {
        using var key = Registry.CurrentUser.CreateSubKey(RegistryPath);
        return IsValid(key?.GetValue("RegistrationCode")?.ToString() ?? "");
    }

    public static bool Register(string passcode)
    {
        var clean = FormatPasscode(passcode);

        if (!IsValid(clean))
            return false;

        using var key = Registry.CurrentUser.CreateSubKey(RegistryPath);
        key?.SetValue("RegistrationCode", clean);
        key?.SetValue("Registered", 1, RegistryValueKind.DWord);
        return true;
    }

    public static bool IsValid(string passcode)
    {
        // Every check recomputes the expected code and may first create and store a new
        // installation ID.
        var expected = GeneratePasscode(GetInstallationId());
        return string.Equals(FormatPasscode(passcode), expected, StringComparison.Ordinal);
    }

    public static string FormatPasscode(string value)
    {
        // Only the first 12 digits are kept, so "1234 5678-9012" and "123456789012" both become
        // 1234-5678-9012. Shorter input gives partial groups that can never match.
        var digits = new string((value ?? "")
            .Where(char.IsDigit)
            .Take(12)
            .ToArray());

        if (digits.Length <= 4) return digits;
        if (digits.Length <= 8) return $"{digits[..4]}-{digits[4..]}";
        return $"{digits[..4]}-{digits[4..8]}-{digits[8..]}";
    }

    public static string GeneratePasscode(string installationId)
    {
        var payload = $"{NormalizeInstallationId(installationId)}|{PasscodeSecret}";

        // For each character, its low byte is XORed into the hash, which is then multiplied by a
        // fixed 64-bit value. The arithmetic wraps silently on overflow.
        ulong hash = 1469598103934665603UL;
        foreach (var ch in payload)
        {
            hash ^= (byte)(ch & 0xFF);
            hash *= 1099511628211UL;
        }

        // The high half is folded into the low half before taking the remainder by 10^12 and
        // zero-padding to 12 digits.
        hash ^= hash >> 32;
        var digits = (hash % 1000000000000UL).ToString("D12", CultureInfo.InvariantCulture);
        return $"{digits[..4]}-{digits[4..8]}-{digits[8..]}";
    }

    private static string NormalizeInstallationId(string value) =>
        new string(value.ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());

    /// <summary>
    /// Case and separators are ignored: the letters and digits must number 15 and begin with POI.
    /// </summary>
    private static bool IsInstallationId(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return false;
        var normalized = NormalizeInstallationId(value);
        return normalized.Length == 15 && normalized.StartsWith("POI", StringComparison.Ordinal);
    }

    private static string MakeInstallationId()
    {
        // The alphabet has 32 characters, and 256 is a multiple of 32, so each random byte picks
        // every character equally often. The result POI plus 12 characters normalizes to 15, as
        // IsInstallationId requires.
        Span<char> chars = stackalloc char[12];
        var bytes = RandomNumberGenerator.GetBytes(12);

        for (var i = 0; i < bytes.Length; i++)
            chars[i] = Alphabet[bytes[i] % Alphabet.Length];

        var raw = chars.ToString();
        return $"POI-{raw[..4]}-{raw[4..8]}-{raw[8..]}";
    }
}
