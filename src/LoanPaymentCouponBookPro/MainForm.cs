/*
 * Builds and runs the main window of a loan payment coupon book program. It has a side bar for
 * navigation, a header with a registration badge, and a content panel that switches between a data
 * entry page and an about page. The entry controls are created once as fields, so rebuilding the
 * entry page re-parents the same controls and carries their text, numbers and list choices over.
 * ReadForm turns the controls into a CouponBookData, which CouponEngine validates and expands into
 * coupon items for the preview grid and the print service. LoadForm fills the controls from a file
 * that has been opened. Generating lowers the print range maximums, and New and Open raise them
 * back before they set values.
 */
namespace LoanPaymentCouponBookPro;

public sealed class MainForm : Form
{
    /// <summary>
    /// Path of the file last opened or saved. It is null at start and after New, which makes the
    /// next Save ask for a path.
    /// </summary>
    private string? _currentFile;
    /// <summary>
    /// Set once ApplyDefaults has run, so later rebuilds of the entry page do not overwrite what
    /// the user has entered.
    /// </summary>
    private bool _defaultsApplied;
    /// <summary>
    /// Host for whichever page is showing. ShowCouponPage and ShowAbout each clear it and then add
    /// their own controls.
    /// </summary>
    private readonly Panel _content = new();
    private readonly Label _licenseBadge = new();
    /// <summary>
    /// Created once with the form and moved onto each new preview card, so bindings and settings
    /// persist across page rebuilds.
    /// </summary>
    private readonly DataGridView _previewGrid = new();

    /// <summary>
    /// These input controls outlive any one page build. The Add helpers place them on fresh cards
    /// each time, and ReadForm, LoadForm and ResetForm read or write them directly.
    /// </summary>
    private readonly TextBox _lenderName = new();
    private readonly TextBox _payableTo = new();
    private readonly TextBox _paymentAddress = new();
    private readonly TextBox _phone = new();
    private readonly TextBox _paymentWebsite = new();
    private readonly TextBox _borrowerName = new();
    private readonly TextBox _borrowerAddress = new();
    private readonly TextBox _loanNumber = new();
    private readonly NumericUpDown _paymentAmount = new();
    private readonly DateTimePicker _firstDueDate = new();
    private readonly ComboBox _paymentFrequency = new();
    private readonly NumericUpDown _numberPayments = new();
    private readonly NumericUpDown _startingCoupon = new();
    private readonly ComboBox _lateFeeType = new();
    private readonly NumericUpDown _lateFeeValue = new();
    private readonly NumericUpDown _lateAfterDays = new();
    private readonly TextBox _couponNote = new();
    private readonly ComboBox _couponsPerPage = new();
    private readonly CheckBox _includeCover = new();
    private readonly CheckBox _showLate = new();
    private readonly CheckBox _showBorrower = new();
    private readonly CheckBox _showAddress = new();
    private readonly NumericUpDown _printFrom = new();
    private readonly NumericUpDown _printThrough = new();
    private readonly Label _statusText = new();
    /// <summary>
    /// Coupons from the last successful CouponEngine.Generate call. Both Generate Coupons and
    /// Preview &amp; Print replace the list.
    /// </summary>
    private List<CouponItem> _items = [];

    public MainForm()
    {
        Text = "Loan Payment Coupon Book Pro";
        StartPosition = FormStartPosition.CenterScreen;
        MinimumSize = new Size(1120, 720);
        Size = new Size(1360, 880);
        BackColor = Color.FromArgb(242, 246, 251);
        Font = new Font("Segoe UI", 9.5F);
        // Uses the icon embedded in the running executable as the window icon.
        Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);

        // BuildShell must run first because it places _content, which ShowCouponPage then fills.
        BuildShell();
        ShowCouponPage();
    }

    // ---------------------------------------------------------------- shell

    private void BuildShell()
    {
        var layout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 2,
            RowCount = 1,
            Margin = new Padding(0),
            Padding = new Padding(0)
        };
        // The side bar column has a fixed width of 235 pixels, and the second column takes all
        // remaining width.
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 235));
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        Controls.Add(layout);

        var sideBar = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.FromArgb(17, 34, 62),
            Margin = new Padding(0)
        };
        layout.Controls.Add(sideBar, 0, 0);

        sideBar.Controls.Add(new Label
        {
            Text = "NORTHWIND\nSOFTWARE",
            AutoSize = false,
            Location = new Point(24, 25),
            Size = new Size(188, 54),
            ForeColor = Color.White,
            Font = new Font("Segoe UI", 15F, FontStyle.Bold)
        });
        sideBar.Controls.Add(new Label
        {
            Text = "Loan Payment\nCoupon Book Pro",
            AutoSize = false,
            Location = new Point(24, 90),
            Size = new Size(188, 54),
            ForeColor = Color.FromArgb(188, 203, 226),
            Font = new Font("Segoe UI", 10.5F)
        });

        // Navigation buttons are positioned by hand at y offsets 52 pixels apart: 170, 222 and
        // 274.
        var navCoupons = NavButton("Create Coupon Book", 170);
        navCoupons.Click += (_, _) => ShowCouponPage();
        sideBar.Controls.Add(navCoupons);

        var navRegister = NavButton("Registration", 222);
        navRegister.Click += (_, _) =>
        {
            using var dialog = new RegistrationForm();
            dialog.ShowDialog(this);
            // The badge is refreshed after the dialog closes because registration state may have
            // changed while it was open.
            UpdateLicenseBadge();
        };
        sideBar.Controls.Add(navRegister);

        var navAbout = NavButton("About", 274);
        navAbout.Click += (_, _) => ShowAbout();
        sideBar.Controls.Add(navAbout);

        // Docked to the bottom of the side bar, so it stays at the bottom edge whatever the window
        // height.
        sideBar.Controls.Add(new Label
        {
            Text = "WelnoRio.com\n© 2026 LANRERIA Incorporated",
            AutoSize = false,
            Dock = DockStyle.Bottom,
            Height = 60,
            Padding = new Padding(24, 0, 0, 16),
            ForeColor = Color.FromArgb(143, 161, 189),
            Font = new Font("Segoe UI", 8.5F)
        });

        var right = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 1,
            RowCount = 2,
            Margin = new Padding(0),
            Padding = new Padding(0)
        };
        right.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        // The header row is a fixed 72 pixels high, and the content row below it fills the rest.
        right.RowStyles.Add(new RowStyle(SizeType.Absolute, 72));
        right.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        layout.Controls.Add(right, 1, 0);

        var top = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.White,
            Padding = new Padding(24, 15, 24, 12),
            Margin = new Padding(0)
        };
        right.Controls.Add(top, 0, 0);

        top.Controls.Add(new Label
        {
            Text = "Loan Payment Coupon Book Pro",
            AutoSize = true,
            Location = new Point(25, 18),
            ForeColor = Color.FromArgb(25, 42, 70),
            Font = new Font("Segoe UI", 17F, FontStyle.Bold)
        });

        _licenseBadge.AutoSize = true;
        _licenseBadge.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        // This initial position uses the header width at build time. The Resize handler below
        // keeps the badge 24 pixels from the right edge as the header changes size.
        _licenseBadge.Location = new Point(top.Width - 150, 24);
        _licenseBadge.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
        top.Controls.Add(_licenseBadge);
        top.Resize += (_, _) => _licenseBadge.Left = top.ClientSize.Width - _licenseBadge.Width - 24;
        UpdateLicenseBadge();

        _content.Dock = DockStyle.Fill;
        _content.BackColor = Color.FromArgb(242, 246, 251);
        _content.Margin = new Padding(0);
        right.Controls.Add(_content, 0, 1);
    }

    private Button NavButton(string text, int y)
    {
        var button = new Button
        {
            Text = text,
            Location = new Point(18, y),
            Size = new Size(199, 42),
            FlatStyle = FlatStyle.Flat,
            TextAlign = ContentAlignment.MiddleLeft,
            Padding = new Padding(12, 0, 0, 0),
            BackColor = Color.FromArgb(24, 47, 83),
            ForeColor = Color.White,
            Cursor = Cursors.Hand,
            Font = new Font("Segoe UI", 9.5F, FontStyle.Bold)
        };
        button.FlatAppearance.BorderSize = 0;
        button.FlatAppearance.MouseOverBackColor = Color.FromArgb(35, 67, 112);
        return button;
    }

    private void UpdateLicenseBadge()
    {
        bool registered = LicenseManager.IsRegistered();
        _licenseBadge.Text = registered ? "●  REGISTERED" : "●  EVALUATION";
        _licenseBadge.ForeColor = registered ? Color.FromArgb(21, 130, 83) : Color.FromArgb(183, 115, 20);
        // The parent is null only until the badge is placed in the header. After that, the left
        // edge is recomputed because AutoSize changes the badge width when its text switches
        // between the two labels.
        if (_licenseBadge.Parent is not null)
        {
            _licenseBadge.Left = _licenseBadge.Parent.ClientSize.Width - _licenseBadge.Width - 24;
        }
    }

    // ---------------------------------------------------------------- pages

    private void ShowCouponPage()
    {
        // Removes the previous page, whether the about card or an earlier entry page. The shared
        // input fields are added back below.
        _content.Controls.Clear();

        var layout = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 1,
            RowCount = 2,
            Margin = new Padding(0),
            Padding = new Padding(0),
            BackColor = Color.FromArgb(242, 246, 251)
        };
        layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
        layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
        // The footer row holding the action buttons is a fixed 72 pixels high. The scrolling form
        // row takes the remaining height.
        layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 72));
        _content.Controls.Add(layout);

        // Scrollable form area; responsive width
        var scroller = new Panel
        {
            Dock = DockStyle.Fill,
            AutoScroll = true,
            BackColor = Color.FromArgb(242, 246, 251),
            Margin = new Padding(0),
            Padding = new Padding(0)
        };
        layout.Controls.Add(scroller, 0, 0);

        // The canvas has a fixed height of 1710 pixels that holds every card. Only its width is
        // changed later, by resizeCanvas.
        var canvas = new Panel
        {
            Location = new Point(24, 20),
            Size = new Size(1040, 1710),
            BackColor = Color.FromArgb(242, 246, 251),
            Margin = new Padding(0)
        };
        scroller.Controls.Add(canvas);

        var intro = new Panel
        {
            Location = new Point(0, 0),
            Size = new Size(canvas.Width, 82),
            BackColor = Color.Transparent
        };
        intro.Controls.Add(new Label
        {
            Text = "Create a payment coupon book",
            AutoSize = true,
            Location = new Point(0, 0),
            ForeColor = Color.FromArgb(24, 39, 65),
            Font = new Font("Segoe UI", 20F, FontStyle.Bold)
        });
        intro.Controls.Add(new Label
        {
            Text = "Enter the lender, borrower and payment information below. Then generate, preview and print the coupons.",
            AutoSize = true,
            Location = new Point(2, 43),
            ForeColor = Color.FromArgb(86, 99, 119),
            Font = new Font("Segoe UI", 10.5F)
        });
        canvas.Controls.Add(intro);

        // Lender
        var lenderCard = Card("1. Lender / Payment Information", 270, canvas.Width);
        // Cards are chained by the Bottom of the card above. The intro is 82 tall, so the lender
        // card starts at 92, loan at 378, terms at 614, print at 960 and preview at 1221, ending
        // at 1621 inside the 1710 canvas. Changing one card's height shifts every card below it.
        lenderCard.Location = new Point(0, intro.Bottom + 10);
        canvas.Controls.Add(lenderCard);
        AddTextField(lenderCard, "Lender / Company Name", _lenderName, 22, 58, 350);
        AddTextField(lenderCard, "Make Payments Payable To", _payableTo, 400, 58, 350);
        AddMultilineField(lenderCard, "Payment Mailing Address", _paymentAddress, 22, 130, 350, 70);
        AddTextField(lenderCard, "Phone", _phone, 400, 130, 170);
        AddTextField(lenderCard, "Payment Website (optional)", _paymentWebsite, 590, 130, 280);

        // Borrower / loan
        var loanCard = Card("2. Borrower / Loan", 220, canvas.Width);
        loanCard.Location = new Point(0, lenderCard.Bottom + 16);
        canvas.Controls.Add(loanCard);
        AddTextField(loanCard, "Borrower Name", _borrowerName, 22, 58, 350);
        AddTextField(loanCard, "Loan / Account Number", _loanNumber, 400, 58, 250);
        AddMultilineField(loanCard, "Borrower Address (optional)", _borrowerAddress, 22, 130, 350, 54);

        // Payment terms
        var termsCard = Card("3. Payment Terms", 330, canvas.Width);
        termsCard.Location = new Point(0, loanCard.Bottom + 16);
        canvas.Controls.Add(termsCard);
        AddMoneyField(termsCard, "Regular Payment", _paymentAmount, 22, 58, 160);
        AddDateField(termsCard, "First Due Date", _firstDueDate, 210, 58, 170);
        // ReadForm casts the selected index straight to PaymentFrequency, so this item order must
        // match the enum's numeric order.
        AddComboField(termsCard, "Payment Frequency", _paymentFrequency, 410, 58, 170,
            ["Monthly", "Weekly", "Every 2 weeks", "Quarterly", "Every 6 months", "Annual"]);
        // The 1–480 range here matches the 480 cap that ResetForm and LoadForm restore on the two
        // print range boxes.
        AddNumberField(termsCard, "Number of Payments", _numberPayments, 610, 58, 135, 1, 480);
        AddNumberField(termsCard, "Starting Coupon #", _startingCoupon, 22, 140, 150, 1, 9999);
        // The index is cast to LateFeeType in ReadForm, so the order matters. ApplyDefaults
        // selects index 2, the percentage option.
        AddComboField(termsCard, "Late Fee", _lateFeeType, 200, 140, 190, ["None", "Flat amount", "Percentage of payment"]);
        // One money box serves both a flat amount and a percentage. AddMoneyField gives it two
        // decimals, a range of 0 to 100000000, and arrow steps of 25.
        AddMoneyField(termsCard, "Fee Amount / %", _lateFeeValue, 420, 140, 150);
        AddNumberField(termsCard, "Late After (days)", _lateAfterDays, 600, 140, 145, 0, 90);
        AddTextField(termsCard, "Coupon Note", _couponNote, 22, 235, 700);

        // Print options
        var printCard = Card("4. Print Options", 245, canvas.Width);
        printCard.Location = new Point(0, termsCard.Bottom + 16);
        canvas.Controls.Add(printCard);
        // These strings are parsed back to an int in ReadForm. A value that cannot be parsed
        // becomes 4.
        AddComboField(printCard, "Coupons Per Page", _couponsPerPage, 22, 58, 170, ["3", "4", "6"]);
        AddNumberField(printCard, "Print From Coupon", _printFrom, 220, 58, 150, 1, 480);
        AddNumberField(printCard, "Through Coupon", _printThrough, 400, 58, 150, 1, 480);
        // SetupCheck assigns Checked on every build of this page, so all four boxes start checked
        // each time the page is shown.
        SetupCheck(_includeCover, "Include cover page", 22, 142, true, printCard);
        SetupCheck(_showLate, "Show late amount", 220, 142, true, printCard);
        SetupCheck(_showBorrower, "Show borrower name", 400, 142, true, printCard);
        SetupCheck(_showAddress, "Show payment address", 600, 142, true, printCard);

        // Preview
        var previewCard = Card("Coupon Schedule Preview", 400, canvas.Width);
        previewCard.Location = new Point(0, printCard.Bottom + 16);
        canvas.Controls.Add(previewCard);

        _previewGrid.Location = new Point(22, 58);
        // The grid is never narrower than 760 pixels. resizeCanvas applies the same floor when the
        // window is resized.
        _previewGrid.Size = new Size(Math.Max(760, previewCard.Width - 44), 280);
        _previewGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        _previewGrid.ReadOnly = true;
        _previewGrid.AllowUserToAddRows = false;
        _previewGrid.AllowUserToDeleteRows = false;
        _previewGrid.AllowUserToResizeRows = false;
        _previewGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        _previewGrid.BackgroundColor = Color.White;
        _previewGrid.BorderStyle = BorderStyle.FixedSingle;
        _previewGrid.RowHeadersVisible = false;
        _previewGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        _previewGrid.MultiSelect = false;
        _previewGrid.ColumnHeadersHeight = 34;
        _previewGrid.RowTemplate.Height = 30;
        previewCard.Controls.Add(_previewGrid);

        _statusText.Text = "Enter the loan information, then click Generate Coupons.";
        // Placed at y 350, just under the grid, which starts at 58 and is 280 tall, so it ends at
        // 338.
        _statusText.Location = new Point(22, 350);
        _statusText.AutoSize = true;
        _statusText.ForeColor = Color.FromArgb(86, 99, 119);
        previewCard.Controls.Add(_statusText);

        // Footer buttons
        var footer = new Panel
        {
            Dock = DockStyle.Fill,
            BackColor = Color.White,
            Padding = new Padding(22, 15, 22, 15),
            Margin = new Padding(0)
        };
        layout.Controls.Add(footer, 0, 1);

        var btnNew = ActionButton("New", false, 94);
        var btnOpen = ActionButton("Open", false, 94);
        var btnSave = ActionButton("Save", false, 94);
        var btnGenerate = ActionButton("Generate Coupons", false, 150);
        var btnPreview = ActionButton("Preview & Print", true, 170);

        footer.Controls.Add(btnNew);
        footer.Controls.Add(btnOpen);
        footer.Controls.Add(btnSave);
        footer.Controls.Add(btnGenerate);
        footer.Controls.Add(btnPreview);
        // Runs once now and again on every footer resize. This keeps the left group at the left
        // edge and the right group flush right.
        LayoutFooterButtons(footer, [btnNew, btnOpen, btnSave], [btnGenerate, btnPreview]);
        footer.Resize += (_, _) => LayoutFooterButtons(footer, [btnNew, btnOpen, btnSave], [btnGenerate, btnPreview]);

        btnNew.Click += (_, _) => ResetForm();
        btnOpen.Click += (_, _) => OpenFile();
        btnSave.Click += (_, _) => SaveFile();
        // Generate passes true so the user gets a message box. LoadForm calls the same method with
        // false to refresh silently.
        btnGenerate.Click += (_, _) => GeneratePreview(true);
        btnPreview.Click += (_, _) => PreviewPrint();

        void resizeCanvas()
        {
            // Width tracks the scroller minus 52 pixels with a floor of 960. For example, a 1100
            // pixel client width gives 1048 for the cards and 1004 for the grid.
            int width = Math.Max(960, scroller.ClientSize.Width - 52);
            canvas.Width = width;
            intro.Width = width;
            lenderCard.Width = width;
            loanCard.Width = width;
            termsCard.Width = width;
            printCard.Width = width;
            previewCard.Width = width;
            _previewGrid.Width = Math.Max(760, width - 44);
            // The extra 48 and 40 pixels cover the canvas's 24, 20 offset plus a margin, so the
            // scroller can reach the canvas edges.
            scroller.AutoScrollMinSize = new Size(width + 48, canvas.Height + 40);
        }

        scroller.Resize += (_, _) => resizeCanvas();
        // Called once here so the first layout matches the current size before any resize event
        // fires.
        resizeCanvas();

        // Runs after AddComboField has filled the lists, because setting SelectedIndex or
        // SelectedItem needs the items to be present.
        ApplyDefaults();
    }

    // -------------------------------------------------------------- defaults

    private void ApplyDefaults()
    {
        // Only the first build of the page applies defaults. Later rebuilds, such as returning
        // from About, keep the current values.
        if (_defaultsApplied)
        {
            return;
        }

        _paymentAmount.Value = 1000;
        // The first day of the month after today. In December, AddMonths rolls over into January
        // of the next year.
        _firstDueDate.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
        _paymentFrequency.SelectedIndex = 0;
        _numberPayments.Value = 12;
        _startingCoupon.Value = 1;
        _lateFeeType.SelectedIndex = 2;
        _lateFeeValue.Value = 5;
        _lateAfterDays.Value = 10;
        _couponNote.Text = "Please include this coupon with your payment.";
        // Selects the string item "4", which matches one of the list entries added in
        // ShowCouponPage.
        _couponsPerPage.SelectedItem = "4";
        _printFrom.Value = 1;
        // A print range of 1 through 12 matches the default 12 payments.
        _printThrough.Value = 12;
        _includeCover.Checked = true;
        _showLate.Checked = true;
        _showBorrower.Checked = true;
        _showAddress.Checked = true;
        _defaultsApplied = true;
    }

    // ------------------------------------------------- ui building helpers

    private Panel Card(string title, int height, int width)
    {
        var card = new Panel
        {
            Height = height,
            Width = width,
            BackColor = Color.White,
            Margin = new Padding(0, 0, 0, 16),
            Padding = new Padding(0)
        };
        // The border is drawn on every paint. The rectangle is inset by one pixel so its right and
        // bottom edges fall inside the client area.
        card.Paint += (_, e) =>
        {
            using var pen = new Pen(Color.FromArgb(215, 223, 235));
            e.Graphics.DrawRectangle(pen, 0, 0, card.ClientSize.Width - 1, card.ClientSize.Height - 1);
        };
        card.Controls.Add(new Label
        {
            Text = title,
            AutoSize = true,
            Location = new Point(22, 18),
            ForeColor = Color.FromArgb(24, 39, 65),
            Font = new Font("Segoe UI", 12F, FontStyle.Bold)
        });
        return card;
    }

    /// <summary>
    /// All Add helpers share one layout rule: the label sits at (x, y) and the input 23 pixels
    /// below it, at the same x.
    /// </summary>
    private static void AddTextField(Control parent, string label, TextBox box, int x, int y, int width)
    {
        parent.Controls.Add(FieldLabel(label, x, y));
        box.Location = new Point(x, y + 23);
        box.Width = width;
        box.Height = 30;
        box.Font = new Font("Segoe UI", 9.5F);
        parent.Controls.Add(box);
    }

    private static void AddMultilineField(Control parent, string label, TextBox box, int x, int y, int width, int height)
    {
        parent.Controls.Add(FieldLabel(label, x, y));
        box.Location = new Point(x, y + 23);
        box.Size = new Size(width, height);
        box.Multiline = true;
        box.ScrollBars = ScrollBars.Vertical;
        box.Font = new Font("Segoe UI", 9.5F);
        parent.Controls.Add(box);
    }

    private static void AddMoneyField(Control parent, string label, NumericUpDown box, int x, int y, int width)
    {
        parent.Controls.Add(FieldLabel(label, x, y));
        box.Location = new Point(x, y + 23);
        box.Width = width;
        box.DecimalPlaces = 2;
        box.ThousandsSeparator = true;
        box.Minimum = 0;
        box.Maximum = 100000000;
        // Increment only affects the arrow buttons and keyboard stepping. Typed values can hold
        // any two-decimal amount within the range.
        box.Increment = 25;
        parent.Controls.Add(box);
    }

    private static void AddNumberField(Control parent, string label, NumericUpDown box, int x, int y, int width, int min, int max)
    {
        parent.Controls.Add(FieldLabel(label, x, y));
        box.Location = new Point(x, y + 23);
        box.Width = width;
        box.Minimum = min;
        box.Maximum = max;
        parent.Controls.Add(box);
    }

    private static void AddDateField(Control parent, string label, DateTimePicker picker, int x, int y, int width)
    {
        parent.Controls.Add(FieldLabel(label, x, y));
        picker.Location = new Point(x, y + 23);
        picker.Width = width;
        picker.Format = DateTimePickerFormat.Short;
        parent.Controls.Add(picker);
    }

    private static void AddComboField(Control parent, string label, ComboBox combo, int x, int y, int width, string[] items)
    {
        parent.Controls.Add(FieldLabel(label, x, y));
        combo.Location = new Point(x, y + 23);
        combo.Width = width;
        combo.DropDownStyle = ComboBoxStyle.DropDownList;
        // The combo boxes are reused across page rebuilds, so items are added only once. Without
        // this check, each visit would duplicate the list.
        if (combo.Items.Count == 0)
        {
            combo.Items.AddRange(items);
        }

        // Makes sure something is selected on first build. ApplyDefaults and LoadForm may then
        // pick a different item.
        if (combo.SelectedIndex < 0)
        {
            combo.SelectedIndex = 0;
        }

        parent.Controls.Add(combo);
    }

    internal static Label FieldLabel(string text, int x, int y)
    {
        return new Label
        {
            Text = text,
            AutoSize = true,
            Location = new Point(x, y),
            ForeColor = Color.FromArgb(69, 81, 99),
            Font = new Font("Segoe UI", 8.5F, FontStyle.Bold)
        };
    }

    private static void SetupCheck(CheckBox box, string text, int x, int y, bool value, Control parent)
    {
        box.Text = text;
        box.Location = new Point(x, y);
        box.AutoSize = true;
        box.Checked = value;
        box.ForeColor = Color.FromArgb(48, 60, 79);
        parent.Controls.Add(box);
    }

    /// <summary>
    /// Primary buttons get a filled blue style. The others are white with a light border, for the
    /// secondary footer actions.
    /// </summary>
    internal static Button ActionButton(string text, bool primary, int width)
    {
        var button = new Button
        {
            Text = text,
            Size = new Size(width, 40),
            FlatStyle = FlatStyle.Flat,
            BackColor = primary ? Color.FromArgb(36, 97, 173) : Color.White,
            ForeColor = primary ? Color.White : Color.FromArgb(36, 70, 112),
            Font = new Font("Segoe UI", 9.5F, FontStyle.Bold),
            Cursor = Cursors.Hand
        };
        button.FlatAppearance.BorderColor = primary ? Color.FromArgb(36, 97, 173) : Color.FromArgb(199, 210, 224);
        return button;
    }

    /// <summary>
    /// The left group is laid out from x 22 rightward with 10 pixel gaps, for example 22, 126 and
    /// 230 for three 94-wide buttons. The right group is laid out from the right edge leftward.
    /// </summary>
    private static void LayoutFooterButtons(Panel footer, Button[] left, Button[] right)
    {
        int x = 22;
        foreach (var button in left)
        {
            button.Location = new Point(x, 15);
            x += button.Width + 10;
        }

        // For a footer 1100 wide, x starts at 1078. The 170-wide button lands at 908, then after
        // the 10 pixel gap the 150-wide button lands at 748.
        x = footer.ClientSize.Width - 22;
        for (int i = right.Length - 1; i >= 0; i--)
        {
            x -= right[i].Width;
            right[i].Location = new Point(x, 15);
            x -= 10;
        }
    }

    // ---------------------------------------------------------- data <-> UI

    private CouponBookData ReadForm()
    {
        // Text is trimmed, and combo indexes are cast to enums with Math.Max guarding against -1
        // when nothing is selected. Numbers are truncated to int from the NumericUpDown decimals.
        // The result reflects the controls exactly, and CouponEngine.Validate decides whether it
        // is usable.
        return new CouponBookData
        {
            LenderName = _lenderName.Text.Trim(),
            PayableTo = _payableTo.Text.Trim(),
            PaymentAddress = _paymentAddress.Text.Trim(),
            Phone = _phone.Text.Trim(),
            PaymentWebsite = _paymentWebsite.Text.Trim(),
            BorrowerName = _borrowerName.Text.Trim(),
            BorrowerAddress = _borrowerAddress.Text.Trim(),
            LoanNumber = _loanNumber.Text.Trim(),
            PaymentAmount = _paymentAmount.Value,
            FirstDueDate = _firstDueDate.Value.Date,
            PaymentFrequency = (PaymentFrequency)Math.Max(0, _paymentFrequency.SelectedIndex),
            NumberOfPayments = (int)_numberPayments.Value,
            StartingCouponNumber = (int)_startingCoupon.Value,
            LateFeeType = (LateFeeType)Math.Max(0, _lateFeeType.SelectedIndex),
            LateFeeValue = _lateFeeValue.Value,
            LateAfterDays = (int)_lateAfterDays.Value,
            CouponNote = _couponNote.Text.Trim(),
            CouponsPerPage = int.TryParse(_couponsPerPage.SelectedItem?.ToString(), out var perPage) ? perPage : 4,
            IncludeCoverPage = _includeCover.Checked,
            ShowLateAmount = _showLate.Checked,
            ShowBorrowerName = _showBorrower.Checked,
            ShowPaymentAddress = _showAddress.Checked,
            PrintFromCoupon = (int)_printFrom.Value,
            PrintThroughCoupon = (int)_printThrough.Value
        };
    }

    /// <summary>
    /// Writes a loaded CouponBookData into the controls, clamping every value into that control's
    /// range so a saved file cannot make a setter throw. It then refreshes the preview without a
    /// message box.
    /// </summary>
    private void LoadForm(CouponBookData data)
    {
        _lenderName.Text = data.LenderName;
        _payableTo.Text = data.PayableTo;
        _paymentAddress.Text = data.PaymentAddress;
        _phone.Text = data.Phone;
        _paymentWebsite.Text = data.PaymentWebsite;
        _borrowerName.Text = data.BorrowerName;
        _borrowerAddress.Text = data.BorrowerAddress;
        _loanNumber.Text = data.LoanNumber;
        _paymentAmount.Value = Clamp(_paymentAmount, data.PaymentAmount);
        // A date outside the picker's MinDate to MaxDate range would throw when assigned, so such
        // a date becomes today instead.
        _firstDueDate.Value = data.FirstDueDate < _firstDueDate.MinDate || data.FirstDueDate > _firstDueDate.MaxDate
            ? DateTime.Today
            : data.FirstDueDate;
        // Clamped to 0–5 because the frequency list has six entries. The late fee clamp below uses
        // 0–2 for its three entries.
        _paymentFrequency.SelectedIndex = Math.Clamp((int)data.PaymentFrequency, 0, 5);
        _numberPayments.Value = Clamp(_numberPayments, data.NumberOfPayments);
        _startingCoupon.Value = Clamp(_startingCoupon, data.StartingCouponNumber);
        _lateFeeType.SelectedIndex = Math.Clamp((int)data.LateFeeType, 0, 2);
        _lateFeeValue.Value = Clamp(_lateFeeValue, data.LateFeeValue);
        _lateAfterDays.Value = Clamp(_lateAfterDays, data.LateAfterDays);
        _couponNote.Text = data.CouponNote;
        _couponsPerPage.SelectedItem = data.CouponsPerPage.ToString();
        // Falls back to the "4" choice when no per page item ends up selected.
        if (_couponsPerPage.SelectedIndex < 0)
        {
            _couponsPerPage.SelectedItem = "4";
        }
        _includeCover.Checked = data.IncludeCoverPage;
        _showLate.Checked = data.ShowLateAmount;
        _showBorrower.Checked = data.ShowBorrowerName;
        _showAddress.Checked = data.ShowPaymentAddress;
        // Raises the print caps back to 480 first, as ResetForm does, since an earlier generate
        // may have lowered them below the saved range.
        _printFrom.Maximum = 480;
        _printThrough.Maximum = 480;
        _printFrom.Value = Clamp(_printFrom, data.PrintFromCoupon);
        _printThrough.Value = Clamp(_printThrough, data.PrintThroughCoupon);
        // Errors from an invalid saved file show up only in the status text, because
        // GeneratePreview catches them itself.
        GeneratePreview(false);
    }

    /// <summary>
    /// Bounds a value to the control's own Minimum and Maximum. For example, 600 payments on a
    /// 1–480 control becomes 480, and -3 becomes 1.
    /// </summary>
    private static decimal Clamp(NumericUpDown n, decimal value)
    {
        return Math.Min(n.Maximum, Math.Max(n.Minimum, value));
    }

    private void GeneratePreview(bool showMessage)
    {
        try
        {
            var data = ReadForm();
            CouponEngine.Validate(data);
            _items = CouponEngine.Generate(data);

            // Caps both print-range controls at the generated count so the range cannot point past
            // the last coupon. The values are fixed before the caps are lowered, because
            // NumericUpDown would pin them to the new cap first. ResetForm and LoadForm put the
            // caps back to 480.
            if (_printFrom.Value > data.NumberOfPayments)
            {
                _printFrom.Value = 1;
            }

            if (_printThrough.Value > data.NumberOfPayments)
            {
                _printThrough.Value = data.NumberOfPayments;
            }

            _printFrom.Maximum = data.NumberOfPayments;
            _printThrough.Maximum = data.NumberOfPayments;

            // The anonymous projection supplies the grid columns by property name. Currency uses
            // the current culture's "C2" format, and a dash marks coupons with no late date or
            // late total.
            _previewGrid.DataSource = _items.Select(x => new
            {
                Coupon = x.CouponNumber,
                DueDate = x.DueDate.ToString("MM/dd/yyyy"),
                Amount = x.PaymentAmount.ToString("C2"),
                Late = x.LateDate?.ToString("MM/dd/yyyy") ?? "—",
                LateAmount = x.TotalIfLate?.ToString("C2") ?? "—"
            }).ToList();

            // Pluralizes from the count, for example "1 coupon generated" and "12 coupons
            // generated".
            _statusText.Text = $"{_items.Count} coupon{(_items.Count == 1 ? "" : "s")} generated. Use Preview & Print to see the printable coupon book.";
            _statusText.ForeColor = Color.FromArgb(21, 116, 76);

            if (showMessage)
            {
                MessageBox.Show(this, "Coupons generated successfully.", "Coupon Book", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        catch (Exception ex)
        {
            // Any validation or generation failure is shown in red in the status line. A message
            // box appears only for the Generate button.
            _statusText.Text = ex.Message;
            _statusText.ForeColor = Color.FromArgb(177, 61, 53);
            if (showMessage)
            {
                MessageBox.Show(this, ex.Message, "Check Coupon Book Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }

    private void PreviewPrint()
    {
        try
        {
            // Data is read and validated fresh rather than reusing _items, so printing reflects
            // the current inputs even if Generate was not clicked.
            var data = ReadForm();
            CouponEngine.Validate(data);

            // Evaluation restriction uses the coupon range requested by the user.
            if (!LicenseManager.IsRegistered())
            {
                // Counts requested coupons after limiting the range to 1 through NumberOfPayments.
                // With 24 payments and a range of 5 through 30, that gives 24 - 5 + 1 = 20, which
                // exceeds 12. A range of 1 through 12 gives exactly 12 and is allowed.
                int requested = Math.Max(0, Math.Min(data.NumberOfPayments, data.PrintThroughCoupon) - Math.Max(1, data.PrintFromCoupon) + 1);
                if (requested > 12)
                {
                    MessageBox.Show(this,
                        "Evaluation mode can preview and print up to 12 coupons at a time. Register the software to print unlimited coupon books.",
                        "Evaluation Limit",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                    // Offers registration in place. Printing continues only if the license check
                    // passes once the dialog closes.
                    using var registration = new RegistrationForm();
                    registration.ShowDialog(this);
                    UpdateLicenseBadge();
                    if (!LicenseManager.IsRegistered())
                    {
                        return;
                    }
                }
            }

            _items = CouponEngine.Generate(data);
            // The print service is disposed when this block ends, after ShowPreview returns.
            using var print = new CouponPrintService(data, _items);
            print.ShowPreview(this);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Unable to Print", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void SaveFile()
    {
        try
        {
            var data = ReadForm();
            // Validation runs before any dialog or write, so data that fails Validate throws into
            // the catch and is never saved.
            CouponEngine.Validate(data);
            string? targetPath = _currentFile;

            // Only the first save, or the first after New, asks for a path. Later saves overwrite
            // _currentFile without a prompt.
            if (string.IsNullOrWhiteSpace(targetPath))
            {
                // The suggested name is built from the borrower name with invalid file name
                // characters removed, for example "Jane Doe - Coupon Book.couponbook".
                using var dialog = new SaveFileDialog
                {
                    Filter = "Coupon Book Files (*.couponbook)|*.couponbook|All Files (*.*)|*.*",
                    DefaultExt = "couponbook",
                    FileName = SafeFileName(data.BorrowerName) + " - Coupon Book.couponbook"
                };
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                targetPath = dialog.FileName;
            }

            JsonStorage.Save(targetPath!, data);
            // The path and title are updated only after JsonStorage.Save returns. A failed save
            // leaves the previous path in place.
            _currentFile = targetPath;
            Text = "Loan Payment Coupon Book Pro - " + Path.GetFileNameWithoutExtension(targetPath);
            _statusText.Text = "Coupon book saved.";
            _statusText.ForeColor = Color.FromArgb(21, 116, 76);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Unable to Save", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void OpenFile()
    {
        using var dialog = new OpenFileDialog
        {
            Filter = "Coupon Book Files (*.couponbook)|*.couponbook|All Files (*.*)|*.*"
        };
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        try
        {
            // _currentFile is set only after the load and LoadForm succeed, so a failed open keeps
            // the previous file as the save target.
            var data = JsonStorage.Load(dialog.FileName);
            LoadForm(data);
            _currentFile = dialog.FileName;
            Text = "Loan Payment Coupon Book Pro - " + Path.GetFileNameWithoutExtension(dialog.FileName);
        }
        catch (Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Unable to Open", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private void ResetForm()
    {
        // Clearing the path makes the next Save prompt for a new file name.
        _currentFile = null;
        _lenderName.Clear();
        _payableTo.Clear();
        _paymentAddress.Clear();
        _phone.Clear();
        _paymentWebsite.Clear();
        _borrowerName.Clear();
        _borrowerAddress.Clear();
        _loanNumber.Clear();
        _paymentAmount.Value = 1000;
        _firstDueDate.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1);
        _paymentFrequency.SelectedIndex = 0;
        _numberPayments.Value = 12;
        _startingCoupon.Value = 1;
        _lateFeeType.SelectedIndex = 2;
        _lateFeeValue.Value = 5;
        _lateAfterDays.Value = 10;
        _couponNote.Text = "Please include this coupon with your payment.";
        _couponsPerPage.SelectedItem = "4";
        _includeCover.Checked = true;
        _showLate.Checked = true;
        _showBorrower.Checked = true;
        _showAddress.Checked = true;
        // The maximums are raised back to 480 before the values are set, because an earlier
        // generate may have lowered them below 12.
        _printFrom.Maximum = 480;
        _printThrough.Maximum = 480;
        _printFrom.Value = 1;
        _printThrough.Value = 12;
        // Unbinding the grid clears the preview rows. The status text returns to the initial
        // prompt.
        _previewGrid.DataSource = null;
        _statusText.Text = "Enter the loan information, then click Generate Coupons.";
        _statusText.ForeColor = Color.FromArgb(86, 99, 119);
        Text = "Loan Payment Coupon Book Pro";
    }

    private void ShowAbout()
    {
        // Replaces the entry page. Returning through the side bar rebuilds it with the same field
        // controls.
        _content.Controls.Clear();
        var card = new Panel { BackColor = Color.White, Location = new Point(40, 40), Size = new Size(760, 410) };
        card.Paint += (_, e) =>
        {
            using var pen = new Pen(Color.FromArgb(215, 223, 235));
            e.Graphics.DrawRectangle(pen, 0, 0, card.ClientSize.Width - 1, card.ClientSize.Height - 1);
        };
        _content.Controls.Add(card);
        card.Controls.Add(new Label
        {
            Text = "Loan Payment Coupon Book Pro",
            AutoSize = true,
            Location = new Point(30, 30),
            Font = new Font("Segoe UI", 20F, FontStyle.Bold),
            ForeColor = Color.FromArgb(24, 39, 65)
        });
        card.Controls.Add(new Label
        {
            Text = "Version 1.0.2\n\nCreate clean payment coupon books for private loans, seller financing, installment contracts, and other recurring payments.\n\nThe software stores coupon-book files locally on your computer and prints directly through Windows, without browser headers, timestamps, or file paths.\n\nWelnoRio.com\nLANRERIA Incorporated",
            AutoSize = false,
            Location = new Point(33, 88),
            Size = new Size(690, 260),
            Font = new Font("Segoe UI", 10.5F),
            ForeColor = Color.FromArgb(64, 77, 97)
        });
    }

    /// <summary>
    /// Produces a file name stem by removing every character the platform forbids in file names.
    /// </summary>
    private static string SafeFileName(string input)
    {
        char[] invalid = Path.GetInvalidFileNameChars();
        // A null name falls back to "Coupon Book" before filtering.
        string value = new string((input ?? "Coupon Book")
            .Where(c => !invalid.Contains(c))
            .ToArray())
            .Trim();
        // A name made entirely of invalid characters or whitespace ends up empty, so the fallback
        // is used again.
        return string.IsNullOrWhiteSpace(value) ? "Coupon Book" : value;
    }
}
