/*
 * Runs each job on the UI thread, from a button or from the Shown event. OpenFile and Import each
 * build a fresh Converter through NewConverter, which loads the name tables first, and only Import
 * has it write the target's temp file. Import gives 6 while that file exists, and a failure inside
 * the file import leaves the file behind. Report and PutStatus repaint at once, since the busy UI
 * thread paints nothing in the meantime.
 */
using System;
using System.Windows.Forms;
using log4net;

/// <summary>
/// The main window: opens a data file and shows its text, imports the files of the tables box, and
/// opens the database updater. Started from the command line it opens the file, runs the import
/// and, with res_code 2, closes; the process exit code is the import's result.
/// </summary>
internal class MainForm : Form, IProgressListener
{
    #region Variables
    ILog log = LogManager.GetLogger(typeof(MainForm));

    /// <summary>
    /// 0 leaves the window to the user, 1 or more runs Import once the window is shown, and 2 also
    /// closes the window afterwards.
    /// </summary>
    Int32 res_code;
    /// <summary>
    /// A second data file, read only to append its text to the view; Import never uses it.
    /// </summary>
    String input_file;
    #endregion

    #region Controls
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lblFile;
    private System.Windows.Forms.Label lblHost;
    private System.Windows.Forms.Label lblDb;
    private System.Windows.Forms.Label lblUser;
    private System.Windows.Forms.Label lblPass;
    private System.Windows.Forms.Label lblPort;
    private System.Windows.Forms.Label lblEndpoint;
    private System.Windows.Forms.Label lblTables;
    private System.Windows.Forms.TextBox txtFile;
    private System.Windows.Forms.TextBox txtHost;
    private System.Windows.Forms.TextBox txtDb;
    private System.Windows.Forms.TextBox txtUser;
    private System.Windows.Forms.TextBox txtPass;
    private System.Windows.Forms.TextBox txtPort;
    private System.Windows.Forms.TextBox txtEndpoint;
    private System.Windows.Forms.TextBox txtTables;
    private System.Windows.Forms.Button btnOpen;
    private System.Windows.Forms.Button btnImport;
    private System.Windows.Forms.Button btnUpdate;
    private System.Windows.Forms.TextBox txtText;
    private System.Windows.Forms.ProgressBar progressBar;
    private System.Windows.Forms.Label lblStatus;
    #endregion

    public MainForm(Int32 res_code, String file, String host, String db, String user, String pass, String port, String endpoint, String tables, String input_file)
    {
        InitializeComponent();
        this.res_code = res_code;
        this.input_file = input_file;
        txtFile.Text = file;
        txtHost.Text = host;
        txtDb.Text = db;
        txtUser.Text = user;
        txtPass.Text = pass;
        txtPort.Text = port;
        txtEndpoint.Text = endpoint;
        txtTables.Text = tables;
    }

    #region Functions
    /// <summary>
    /// Index is 0-based, so the bar counts entries reached so far: with total 5, index 0 gives 1 of
    /// 5 and index 4 gives 5 of 5.
    /// </summary>
    public void Report(Int32 index, Int32 total)
    {
        progressBar.Maximum = total;
        progressBar.Value = index + 1;
        progressBar.Update();
    }

    private void PutStatus(String stat)
    {
        log.Info(stat);
        lblStatus.Text = stat;
        lblStatus.Update();
    }

    /// <summary>
    /// result is 0, or 3 when the connection or a name load failed; the converter is returned
    /// either way, with names missing in the second case.
    /// </summary>
    private Converter NewConverter(Boolean lockTarget, out Int32 result)
    {
        Converter converter = new Converter();
        converter.Progress = this;
        result = converter.loadDataFromSql(lockTarget, txtHost.Text, txtUser.Text, txtPass.Text, txtDb.Text, txtPort.Text, txtEndpoint.Text, false, false);
        return converter;
    }

    private void OpenFile()
    {
        try
        {
            Int32 result;
            // No lock here, because opening only reads: a failed name load is shown in the status
            // but does not stop the read.
            Converter converter = NewConverter(false, out result);
            ObjectGroup objects;
            String text = converter.readDataFile(txtFile.Text, out objects);
            if (!String.IsNullOrEmpty(input_file))
            {
                // objects is overwritten by the second read; only the text of both files is kept.
                text += Environment.NewLine + converter.readDataFile(input_file, out objects);
            }

            txtText.Text = text;
            PutStatus(result == 0 ? "Opened " + txtFile.Text : "Opened " + txtFile.Text + ", names not loaded: " + result);
        }
        catch (Exception ex)
        {
            log.Error(ex);
            PutStatus("Open failed: " + ex.Message);
        }
    }

    private void Import()
    {
        Int32 result;
        try
        {
            // A leftover temp file for this host, port, database and endpoint gives 6 before any
            // connection is made.
            if (Converter.temp_files_defined(txtPort.Text, txtEndpoint.Text, txtDb.Text, txtHost.Text))
            {
                result = 6;
            }
            else
            {
                // With result 0 the temp file now exists, and loadDataFromFiles deletes it only
                // after every pair is imported, so an exception from any pair leaves it in place.
                Converter converter = NewConverter(true, out result);
                if (result == 0)
                {
                    converter.loadDataFromFiles(txtTables.Text.Split(';'));
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(ex);
            result = 1;
        }

        // Sets the process exit code, which is how a command-line run reports 6, 3, 1 or 0.
        Environment.ExitCode = result;
        PutStatus(result == 0 ? "Import done" : "Import failed: " + result);
    }
    #endregion

    private void MainForm_Shown(Object sender, EventArgs e)
    {
        if (!String.IsNullOrEmpty(txtFile.Text))
        {
            OpenFile();
        }

        if (res_code >= 1)
        {
            Import();
        }

        if (res_code == 2)
        {
            Close();
        }
    }

    private void btnOpen_Click(Object sender, EventArgs e)
    {
        OpenFile();
    }

    private void btnImport_Click(Object sender, EventArgs e)
    {
        Import();
    }

    private void btnUpdate_Click(Object sender, EventArgs e)
    {
        using (updater.UpdateForm form = new updater.UpdateForm())
        {
            form.ShowDialog(this);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Designer
    private void InitializeComponent()
    {
        lblFile = new System.Windows.Forms.Label();
        lblHost = new System.Windows.Forms.Label();
        lblDb = new System.Windows.Forms.Label();
        lblUser = new System.Windows.Forms.Label();
        lblPass = new System.Windows.Forms.Label();
        lblPort = new System.Windows.Forms.Label();
        lblEndpoint = new System.Windows.Forms.Label();
        lblTables = new System.Windows.Forms.Label();
        txtFile = new System.Windows.Forms.TextBox();
        txtHost = new System.Windows.Forms.TextBox();
        txtDb = new System.Windows.Forms.TextBox();
        txtUser = new System.Windows.Forms.TextBox();
        txtPass = new System.Windows.Forms.TextBox();
        txtPort = new System.Windows.Forms.TextBox();
        txtEndpoint = new System.Windows.Forms.TextBox();
        txtTables = new System.Windows.Forms.TextBox();
        btnOpen = new System.Windows.Forms.Button();
        btnImport = new System.Windows.Forms.Button();
        btnUpdate = new System.Windows.Forms.Button();
        txtText = new System.Windows.Forms.TextBox();
        progressBar = new System.Windows.Forms.ProgressBar();
        lblStatus = new System.Windows.Forms.Label();
        SuspendLayout();
        // 
        // labels
        // 
        lblFile.Location = new System.Drawing.Point(12, 15);
        lblFile.Size = new System.Drawing.Size(70, 13);
        lblFile.Text = "File";
        lblHost.Location = new System.Drawing.Point(12, 41);
        lblHost.Size = new System.Drawing.Size(70, 13);
        lblHost.Text = "Host";
        lblDb.Location = new System.Drawing.Point(310, 41);
        lblDb.Size = new System.Drawing.Size(70, 13);
        lblDb.Text = "Database";
        lblUser.Location = new System.Drawing.Point(12, 67);
        lblUser.Size = new System.Drawing.Size(70, 13);
        lblUser.Text = "User";
        lblPass.Location = new System.Drawing.Point(310, 67);
        lblPass.Size = new System.Drawing.Size(70, 13);
        lblPass.Text = "Password";
        lblPort.Location = new System.Drawing.Point(12, 93);
        lblPort.Size = new System.Drawing.Size(70, 13);
        lblPort.Text = "Port";
        lblEndpoint.Location = new System.Drawing.Point(310, 93);
        lblEndpoint.Size = new System.Drawing.Size(70, 13);
        lblEndpoint.Text = "Endpoint";
        lblTables.Location = new System.Drawing.Point(12, 119);
        lblTables.Size = new System.Drawing.Size(70, 13);
        lblTables.Text = "Tables";
        // 
        // boxes
        // 
        txtFile.Location = new System.Drawing.Point(88, 12);
        txtFile.Size = new System.Drawing.Size(439, 20);
        txtFile.TabIndex = 0;
        txtHost.Location = new System.Drawing.Point(88, 38);
        txtHost.Size = new System.Drawing.Size(200, 20);
        txtHost.TabIndex = 2;
        txtDb.Location = new System.Drawing.Point(386, 38);
        txtDb.Size = new System.Drawing.Size(222, 20);
        txtDb.TabIndex = 3;
        txtUser.Location = new System.Drawing.Point(88, 64);
        txtUser.Size = new System.Drawing.Size(200, 20);
        txtUser.TabIndex = 4;
        txtPass.Location = new System.Drawing.Point(386, 64);
        txtPass.Size = new System.Drawing.Size(222, 20);
        txtPass.TabIndex = 5;
        txtPass.UseSystemPasswordChar = true;
        txtPort.Location = new System.Drawing.Point(88, 90);
        txtPort.Size = new System.Drawing.Size(200, 20);
        txtPort.TabIndex = 6;
        txtEndpoint.Location = new System.Drawing.Point(386, 90);
        txtEndpoint.Size = new System.Drawing.Size(222, 20);
        txtEndpoint.TabIndex = 7;
        txtTables.Location = new System.Drawing.Point(88, 116);
        txtTables.Size = new System.Drawing.Size(439, 20);
        txtTables.TabIndex = 8;
        // 
        // btnOpen
        // 
        btnOpen.Location = new System.Drawing.Point(533, 10);
        btnOpen.Name = "btnOpen";
        btnOpen.Size = new System.Drawing.Size(75, 23);
        btnOpen.TabIndex = 1;
        btnOpen.Text = "Open";
        btnOpen.Click += new System.EventHandler(btnOpen_Click);
        // 
        // btnImport
        // 
        btnImport.Location = new System.Drawing.Point(533, 114);
        btnImport.Name = "btnImport";
        btnImport.Size = new System.Drawing.Size(75, 23);
        btnImport.TabIndex = 9;
        btnImport.Text = "Import";
        btnImport.Click += new System.EventHandler(btnImport_Click);
        // 
        // txtText
        // 
        txtText.Location = new System.Drawing.Point(12, 146);
        txtText.Multiline = true;
        txtText.Name = "txtText";
        txtText.ReadOnly = true;
        txtText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
        txtText.Size = new System.Drawing.Size(596, 280);
        txtText.TabIndex = 10;
        txtText.WordWrap = false;
        // 
        // lblStatus
        // 
        lblStatus.Location = new System.Drawing.Point(12, 440);
        lblStatus.Name = "lblStatus";
        lblStatus.Size = new System.Drawing.Size(330, 15);
        lblStatus.Text = "Status";
        // 
        // progressBar
        // 
        progressBar.Location = new System.Drawing.Point(348, 436);
        progressBar.Name = "progressBar";
        progressBar.Size = new System.Drawing.Size(179, 20);
        // 
        // btnUpdate
        // 
        btnUpdate.Location = new System.Drawing.Point(533, 434);
        btnUpdate.Name = "btnUpdate";
        btnUpdate.Size = new System.Drawing.Size(75, 23);
        btnUpdate.TabIndex = 11;
        btnUpdate.Text = "Update";
        btnUpdate.Click += new System.EventHandler(btnUpdate_Click);
        // 
        // MainForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(620, 466);
        Controls.AddRange(new System.Windows.Forms.Control[] {
            lblFile, lblHost, lblDb, lblUser, lblPass, lblPort, lblEndpoint, lblTables,
            txtFile, txtHost, txtDb, txtUser, txtPass, txtPort, txtEndpoint, txtTables,
            btnOpen, btnImport, txtText, lblStatus, progressBar, btnUpdate});
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        MaximizeBox = false;
        Name = "MainForm";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        Text = "mia_conv";
        Shown += new System.EventHandler(MainForm_Shown);
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion
}
