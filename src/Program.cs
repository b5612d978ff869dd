internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        // Visual styles must be enabled before the first form or control is created, or controls
        // keep the classic look.
        System.Windows.Forms.Application.EnableVisualStyles();
        System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
        // net48's Windows Forms has no SetHighDpiMode; later frameworks do.
#if NET
        System.Windows.Forms.Application.SetHighDpiMode(System.Windows.Forms.HighDpiMode.SystemAware);
#endif
    }
}

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        Application.Run(new LoanPaymentCouponBookPro.MainForm());
    }
}
