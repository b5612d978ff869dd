using System.Text.RegularExpressions;
using LoanPaymentCouponBookPro;
using Xunit;

namespace LoanPaymentCouponBookPro.Tests;

public class LicenseManagerTests
{
    [Fact]
    public void Registration_refuses_wrong_passcodes_and_keeps_the_installation_id()
    {
        Assert.False(LicenseManager.Register("1111-2222-3333"));
        Assert.False(LicenseManager.Register(""));
        Assert.False(LicenseManager.IsRegistered());

        Assert.Equal("1234-5", LicenseManager.FormatPasscode("12345"));
        Assert.Equal("1234-5678-9012", LicenseManager.FormatPasscode("1234 5678 9012 3456"));

        var id = LicenseManager.GetInstallationId();
        Assert.Matches(new Regex("^POI-[A-Z2-9]{4}-[A-Z2-9]{4}-[A-Z2-9]{4}$"), id);
        Assert.Equal(id, LicenseManager.GetInstallationId());
    }
}
