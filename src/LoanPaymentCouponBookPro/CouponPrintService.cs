using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace LoanPaymentCouponBookPro;

public sealed class CouponPrintService : IDisposable
{
    private readonly CouponBookData _data;
    private readonly List<CouponItem> _coupons;
    private readonly PrintDocument _document = new();
    private readonly Font _titleFont = new("Segoe UI", 16F, FontStyle.Bold);
    private readonly Font _headFont = new("Segoe UI", 11F, FontStyle.Bold);
    private readonly Font _labelFont = new("Segoe UI", 7.5F, FontStyle.Bold);
    private readonly Font _textFont = new("Segoe UI", 9F);
    private readonly Font _noteFont = new("Segoe UI", 8F, FontStyle.Italic);
    private readonly SolidBrush _ink = new(Color.FromArgb(24, 39, 65));
    private readonly SolidBrush _muted = new(Color.FromArgb(86, 99, 119));
    private readonly Pen _cutPen = new(Color.FromArgb(143, 161, 189)) { DashStyle = DashStyle.Dash };
    private bool _coverPending;
    private int _next;

    public CouponPrintService(CouponBookData data, List<CouponItem> items)
    {
        _data = data;
        // The same range that PreviewPrint counts for the evaluation limit.
        int from = Math.Max(1, data.PrintFromCoupon);
        int through = Math.Min(data.NumberOfPayments, data.PrintThroughCoupon);
        _coupons = items.Where(x => x.PaymentNumber >= from && x.PaymentNumber <= through).ToList();

        _document.DocumentName = "Coupon Book - " + data.BorrowerName;
        // The preview renders the document once and its print button renders it again, so each
        // run starts over from the first page.
        _document.BeginPrint += (_, _) =>
        {
            _coverPending = _data.IncludeCoverPage;
            _next = 0;
        };
        _document.PrintPage += PrintPage;
    }

    public void ShowPreview(IWin32Window owner)
    {
        using var dialog = new PrintPreviewDialog
        {
            Document = _document,
            Text = "Preview & Print",
            Size = new Size(1000, 820),
            StartPosition = FormStartPosition.CenterParent
        };
        // Mono's preview dialog leaves its print button (the first on its ToolBar) without an
        // action, and its preview controller on the document, so both are seen to here. The .NET
        // dialog has a ToolStrip instead and prints by itself.
        foreach (var toolBar in dialog.Controls.OfType<ToolBar>())
        {
            toolBar.ButtonClick += (_, e) =>
            {
                if (e.Button != toolBar.Buttons[0]) return;
                _document.PrintController = new StandardPrintController();
                _document.Print();
            };
        }

        dialog.ShowDialog(owner);
    }

    private void PrintPage(object sender, PrintPageEventArgs e)
    {
        var g = e.Graphics!;
        RectangleF area = e.MarginBounds;
        g.SmoothingMode = SmoothingMode.AntiAlias;

        if (_coverPending)
        {
            DrawCover(g, area);
            _coverPending = false;
        }
        else
        {
            // Each coupon gets an equal share of the page, with a cut line above all but the first.
            float height = area.Height / _data.CouponsPerPage;
            for (int slot = 0; slot < _data.CouponsPerPage && _next < _coupons.Count; slot++, _next++)
            {
                var box = new RectangleF(area.Left, area.Top + slot * height, area.Width, height);
                if (slot > 0)
                {
                    g.DrawLine(_cutPen, box.Left, box.Top, box.Right, box.Top);
                }

                DrawCoupon(g, _coupons[_next], box);
            }
        }

        e.HasMorePages = _next < _coupons.Count;
    }

    private void DrawCover(Graphics g, RectangleF area)
    {
        float y = Text(g, "Payment Coupon Book", _titleFont, _ink, area.Left, area.Top, area.Width, area.Bottom) + 20;
        string range = _coupons.Count == 0
            ? "None"
            : $"#{_coupons[0].CouponNumber} through #{_coupons[^1].CouponNumber} ({_coupons.Count} coupon{(_coupons.Count == 1 ? "" : "s")})";

        (string Label, string Value)[] rows =
        [
            ("Lender", _data.LenderName),
            ("Payable to", PayTo),
            ("Payment mailing address", _data.PaymentAddress),
            ("Phone", _data.Phone),
            ("Payment website", _data.PaymentWebsite),
            ("Borrower", _data.BorrowerName),
            ("Borrower address", _data.BorrowerAddress),
            ("Loan / account number", _data.LoanNumber),
            ("Regular payment", _data.PaymentAmount.ToString("C2")),
            ("Frequency", CouponEngine.FrequencyLabel(_data.PaymentFrequency)),
            ("Number of payments", _data.NumberOfPayments.ToString()),
            ("First due date", _data.FirstDueDate.ToString("MM/dd/yyyy")),
            ("Late fee", CouponEngine.LateFeeSummary(_data)),
            ("Coupons in this printout", range)
        ];

        float valueLeft = area.Left + 230;
        foreach (var (label, value) in rows.Where(r => r.Value.Length > 0))
        {
            float labelBottom = Text(g, label.ToUpperInvariant(), _labelFont, _muted, area.Left, y + 2, 220, area.Bottom);
            y = Math.Max(labelBottom, Text(g, value, _textFont, _ink, valueLeft, y, area.Right - valueLeft, area.Bottom)) + 10;
        }
    }

    private void DrawCoupon(Graphics g, CouponItem coupon, RectangleF box)
    {
        const float pad = 12;
        float top = box.Top + pad, bottom = box.Bottom - pad;
        float left = box.Left + pad, leftWidth = box.Width * 0.55F - pad;
        float right = box.Left + box.Width * 0.6F, rightWidth = box.Right - pad - right;

        // Left: whom to pay and the account it is for.
        float y = Text(g, "MAKE PAYMENT TO", _labelFont, _muted, left, top, leftWidth, bottom);
        y = Text(g, PayTo, _headFont, _ink, left, y, leftWidth, bottom) + 2;
        y = Text(g, "Loan / Account: " + _data.LoanNumber, _textFont, _ink, left, y, leftWidth, bottom);
        if (_data.ShowBorrowerName)
        {
            y = Text(g, "Borrower: " + _data.BorrowerName, _textFont, _ink, left, y, leftWidth, bottom);
        }

        float noteTop = bottom;
        if (_data.CouponNote.Length > 0)
        {
            noteTop = bottom - g.MeasureString(_data.CouponNote, _noteFont, (int)leftWidth).Height;
            Text(g, _data.CouponNote, _noteFont, _muted, left, Math.Max(y, noteTop), leftWidth, bottom);
        }

        if (_data.ShowPaymentAddress)
        {
            Text(g, _data.PaymentAddress, _textFont, _ink, left, y + 2, leftWidth, noteTop);
        }

        // Right: which coupon, when it is due and what is owed.
        y = Text(g, $"Coupon #{coupon.CouponNumber}", _headFont, _ink, right, top, rightWidth, bottom);
        y = Text(g, $"Payment {coupon.PaymentNumber} of {_data.NumberOfPayments}", _textFont, _muted, right, y, rightWidth, bottom) + 4;
        y = Text(g, $"Due date: {coupon.DueDate:MM/dd/yyyy}", _textFont, _ink, right, y, rightWidth, bottom);
        y = Text(g, $"Amount due: {coupon.PaymentAmount:C2}", _headFont, _ink, right, y, rightWidth, bottom);
        if (_data.ShowLateAmount && coupon.LateDate is { } lateDate)
        {
            Text(g, $"If paid after {lateDate:MM/dd/yyyy}: {coupon.TotalIfLate:C2}", _textFont, _ink, right, y + 2, rightWidth, bottom);
        }
    }

    private string PayTo => _data.PayableTo.Length > 0 ? _data.PayableTo : _data.LenderName;

    /// <summary>
    /// Draws wrapped text from y down to no lower than bottom and returns the y below it.
    /// </summary>
    private float Text(Graphics g, string text, Font font, Brush brush, float x, float y, float width, float bottom)
    {
        if (bottom <= y) return y;
        var layout = new RectangleF(x, y, width, bottom - y);
        // Drawn as a path: Mono's printer graphics places DrawString text at a larger scale than
        // lines, while paths come out the same in the preview and on paper.
        using var path = new GraphicsPath();
        path.AddString(text, font.FontFamily, (int)font.Style, font.SizeInPoints * 100 / 72, layout, StringFormat.GenericDefault);
        g.SetClip(layout);
        g.FillPath(brush, path);
        g.ResetClip();
        return y + Math.Min(layout.Height, g.MeasureString(text, font, layout.Size).Height);
    }

    public void Dispose()
    {
        _document.Dispose();
        _titleFont.Dispose();
        _headFont.Dispose();
        _labelFont.Dispose();
        _textFont.Dispose();
        _noteFont.Dispose();
        _ink.Dispose();
        _muted.Dispose();
        _cutPen.Dispose();
    }
}
