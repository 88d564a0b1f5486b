/*
 * Shows a dialog that checks each registered data source's schema revision against the highest
 * embedded SQL update script, and runs the missing scripts. When the form is shown,
 * GetLatestUpdate loads the numbered scripts into DBUpdates and sets lastRev. EnableControls then
 * queries every source, colours its row and tags it. btnUpdate_Click passes the rows tagged 0 to
 * UpdateRunner, whose callbacks are marshalled back to the UI thread. After a source finishes,
 * EnableControls re-checks all of them, and the suspend flag decides whether closing asks for
 * confirmation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using log4net;
using rabnet.RNC;
using System.Drawing;
using MySql.Data.MySqlClient;
using System.IO;
using System.Text;

namespace updater
{
    public class UpdateForm : Form
    {
        #region Variables
        ILog log = LogManager.GetLogger(typeof(UpdateForm));

        /// <summary>
        /// Only btnClose_Click assigns this, and it assigns 0.
        /// </summary>
        public Int32 Result = 0;

        /// <summary>
        /// Number of the highest script in the unbroken run from 2 upward. With 2.sql through 5.sql
        /// embedded it is 5, and with none embedded it is 1.
        /// </summary>
        Int32 lastRev = 0;

        /// <summary>
        /// True while any reachable source is behind lastRev. It makes FormClosing ask before
        /// closing.
        /// </summary>
        Boolean suspend = true;
        /// <summary>
        /// When true, Shown clicks Update and then Close by itself, and Close stays disabled while
        /// updates run.
        /// </summary>
        Boolean system = false;

        /// <summary>
        /// Replaced with a new connection for every data source in EnableControls.
        /// </summary>
        MySqlConnection conn = null;
        
        /// <summary>
        /// Script text keyed by revision number. It is filled by GetLatestUpdate and handed whole
        /// to UpdateRunner.
        /// </summary>
        Dictionary<Int32, String> DBUpdates = new Dictionary<Int32, String>();
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.ListView lvSources;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colParams;
        private System.Windows.Forms.ColumnHeader colRevision;
        private System.Windows.Forms.ColumnHeader colLatest;
        private System.Windows.Forms.ProgressBar progressBar;
        #endregion



        public UpdateForm()
        {
            InitializeComponent();
        }



        #region Functions

        /// <summary>
        /// Reads embedded scripts "2.sql", "3.sql" and so on until one is missing. It stores each
        /// one in DBUpdates and returns the last number read.
        /// </summary>
        private Int32 GetLatestUpdate()
        {
            //Set the default value for the next update index
            Int32 next_rev = 2;
            
            // An empty prefix means the script names are looked up as they are.
            String updatesPath = string.Empty;

            try
            {
                // Probes for the resource name "mirror.db_v1"; if it is absent the scripts are
                // looked up under a "Resources." prefix instead. The reader is only created to
                // trigger the exception, so nothing is read from it before it is closed.
                new StreamReader(GetType().Assembly.GetManifestResourceStream("mirror.db_v1")).Close(); //throws if the resource is not contained
            }
            catch (Exception)
            {
                updatesPath = @"Resources.";
            }

            //Get number next update index
            try
            {
                // The loop ends only through the exception. A missing resource gives a null
                // stream, and the StreamReader constructor throws on null.
                while (true)
                {
                    StreamReader sr = new StreamReader(GetType().Assembly.GetManifestResourceStream(updatesPath + next_rev + ".sql"), Encoding.UTF8);
                    String res = sr.ReadToEnd();
                    sr.Close();

                    // The indexer overwrites existing entries, so calling this again does not
                    // throw on a duplicate key.
                    DBUpdates[next_rev] = res;
                    next_rev++;
                }
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                // next_rev points at the first missing number. For example, scripts 2–4 fail at 5,
                // so stepping back returns 4.
                next_rev--;
            }
            
            log.InfoFormat("GetLatestUpdate: {0}", next_rev);

            return next_rev;
        }

        /// <summary>
        /// Update repaints the label at once, because the UI thread stays busy inside long-running
        /// handlers.
        /// </summary>
        private void PutStatus(String stat)
        {
            lblStatus.Text = stat;
            lblStatus.Update();
        }
        #endregion
        private void UpdateForm_Shown(Object sender, EventArgs e)
        {
            lblInfo.Update();
            btnUpdate.Update();
            btnClose.Update();

            // Must run before EnableControls, which compares every source's revision with lastRev.
            lastRev = GetLatestUpdate();
            EnableControls();

            // The Update button is enabled only when updates are pending, and PerformClick does
            // nothing on a disabled button.
            if (system)
            {
                btnUpdate.PerformClick();
            }
            if (system)
            {
                btnClose.PerformClick();
            }
        }


        private void EnableControls()
        {
            log.Info("EnableControls()");
            btnUpdate.Enabled = false;
            suspend = true;
            // Clearing matters because this method runs again after each source finishes; without
            // it the rows would repeat.
            lvSources.Items.Clear();


            Int32 dbFailures = 0;
            //Get data sources
            DataSourceRegistry.GetInstance().LoadDataSources();
            lvSources.Update();
            //Iterate through datasources
            foreach (DataSource ds in DataSourceRegistry.GetInstance().DataSources)
            {
                System.Windows.Forms.ListViewItem lvi = lvSources.Items.Add(ds.Name);
                lvi.SubItems.Add(ds.Params.ToString());
                // Tag codes are 0 for behind or unread, 1 for current, 2 for ahead and 3 for
                // unreachable or missing the table. btnUpdate_Click only takes rows tagged 0.
                lvi.Tag = 0;

                Int32 revision;

                conn = new MySqlConnection(ds.Params.ToString());
                // An empty schema_revision table leaves revision at 0, so the source counts as
                // behind.
                revision = 0;
                try
                {
                    conn.Open();
                    log.DebugFormat("Connection with connectionData: {{Name: {0}}} open", ds.Name);
                    // Takes the revision of the row with the highest id.
                    var mysqlComm = new MySqlCommand("SELECT revision FROM schema_revision ORDER BY id DESC LIMIT 0,1", conn);

                    //Get revision info from database
                    var result = mysqlComm.ExecuteReader();
                    if (result.Read())
                    {
                        revision = result.GetInt32(0);
                    }

                    //Close the connection
                    result.Close();
                    conn.Close();
                    // Sub-item 2 holds the revision, and btnUpdate_Click parses it back from here.
                    lvi.SubItems.Add(revision.ToString());

                    //Set status for datasource
                    if (revision == lastRev)
                    {
                        //Everything is allright, database is up-to-date
                        lvi.ForeColor = Color.Green;
                        lvi.Tag = 1;
                    }
                    else if (revision > lastRev)
                    {
                        //Something is really wrong, revisions are higher than current updater
                        lvi.ForeColor = Color.YellowGreen;
                        lvi.Tag = 2;
                    }
                    else
                    {
                        //Update needed
                        dbFailures++;
                    }
                }
                //Catch there is no connection to database or schema_rivions table is not there
                catch (Exception)
                {
                    // Opening may have succeeded before the query failed, so the connection is
                    // closed here too.
                    conn.Close();
                    log.DebugFormat("Connection with connectionData: {{Name: {0}}} failed", ds.Name);
                    lvi.Tag = 3;
                    lvi.ForeColor = Color.Red;
                    // The column gets text here, but tag 3 keeps this row out of the update list,
                    // so Int32.Parse never sees it.
                    lvi.SubItems.Add("schema_revision missing");
                }

                // Sub-item 3 is the Latest column, filled for every row, reachable or not.
                lvi.SubItems.Add(lastRev.ToString());
            }



            lvSources.Update();

            

            // Unreachable sources are not counted. If every source fails, the status says
            // up-to-date and suspend is cleared.
            if (dbFailures > 0)
            {
                PutStatus("There are " + dbFailures.ToString() + " databases to update");
                btnUpdate.Enabled = true;
            }
            else
            {
                PutStatus("Your database is up-to-date");
                suspend = false;
            }
        }

        /// <summary>
        /// Builds one DataSourceInfo per row tagged 0 and starts UpdateRunner with lastRev and the
        /// loaded scripts.
        /// </summary>
        private void btnUpdate_Click(Object sender, EventArgs e)
        {
            log.Info("Starting updates...");
            btnUpdate.Enabled = false;
            progressBar.Show();
            btnClose.Enabled = !system;

            List<DataSourceInfo> sources = new List<DataSourceInfo>();

            foreach (System.Windows.Forms.ListViewItem lvi in lvSources.Items)
            {
                if ((Int32)lvi.Tag == 0)
                {
                    // The arguments are the current revision from column 2, the name from column 0
                    // and the connection text from column 1.
                    sources.Add(new DataSourceInfo(Int32.Parse(lvi.SubItems[2].Text), lvi.SubItems[0].Text, lvi.SubItems[1].Text));
                }
            }

            UpdateRunner runner = new UpdateRunner(sources, lastRev, DBUpdates);
            runner.ExecutorError += new ErrorHandler(ExecutorError);
            runner.UpdateProgress += new ProgressHandler(ExecutorUpdateProgress);
            runner.SourceDone += new CompletedHandler(ExecutorSourceDone);
            runner.Execute();
        }

        private void ExecutorUpdateProgress(String name, Int32 revision, Int32 rowsAffected)
        {
            // Runner callbacks may arrive on another thread, so the call is re-posted to the UI
            // thread before any control is touched.
            if (InvokeRequired)
            {
                Invoke(new ProgressHandler(ExecutorUpdateProgress), new object[] { name, revision, rowsAffected });
                return;
            }

            PutStatus(String.Format("Executing: {0} - Recs: {1}, Effect: {2}", name, revision, rowsAffected));
        }

        private void ExecutorError(String name, Exception ex)
        {
            if (InvokeRequired)
            {
                Invoke(new ErrorHandler(ExecutorError), new object[] { name, ex });
                return;
            }

            MessageBox.Show(String.Format("Following error ocurred when executing statement on {0}: {1}", name, ex.Message));
        }
        
        /// <summary>
        /// Re-reads every source's revision, which also sets suspend and the Update button again,
        /// then restores the idle UI.
        /// </summary>
        private void ExecutorSourceDone()
        {
            if (InvokeRequired)
            {
                Invoke(new CompletedHandler(ExecutorSourceDone));
                return;
            }

            EnableControls();

            //Update is done
            progressBar.Hide();
            btnClose.Enabled = true;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Result = 0;
            Close();
        }

        private void UpdateForm_FormClosing(Object sender, FormClosingEventArgs e)
        {
            // When suspend is false the form closes without asking. Answering No cancels the
            // close.
            if (suspend && MessageBox.Show("Your database is not up-to-date, this may cause instability or crashes of the server." + Environment.NewLine + "Are you sure you want to abort the update?", String.Empty, MessageBoxButtons.YesNo) == DialogResult.No)
            {
                e.Cancel = true;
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
        /// <summary>
        /// btnClose is both AcceptButton and CancelButton, so Enter and Esc go through
        /// btnClose_Click and FormClosing.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateForm));
            lblInfo = new System.Windows.Forms.Label();
            btnUpdate = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            lvSources = new System.Windows.Forms.ListView();
            colName = new System.Windows.Forms.ColumnHeader();
            colParams = new System.Windows.Forms.ColumnHeader();
            colRevision = new System.Windows.Forms.ColumnHeader();
            colLatest = new System.Windows.Forms.ColumnHeader();
            lblStatus = new System.Windows.Forms.Label();
            progressBar = new System.Windows.Forms.ProgressBar();
            SuspendLayout();
            // 
            // lblInfo
            // 
            lblInfo.AutoSize = true;
            lblInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lblInfo.Location = new System.Drawing.Point(91, 9);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new System.Drawing.Size(309, 13);
            lblInfo.TabIndex = 0;
            lblInfo.Text = "Database schema update";
            // 
            // btnUpdate
            // 
            btnUpdate.Enabled = false;
            btnUpdate.Location = new System.Drawing.Point(346, 239);
            btnUpdate.Name = "btnUpdate";
            btnUpdate.Size = new System.Drawing.Size(75, 23);
            btnUpdate.TabIndex = 1;
            btnUpdate.Text = "Update";
            btnUpdate.UseVisualStyleBackColor = true;
            btnUpdate.Click += new System.EventHandler(btnUpdate_Click);
            // 
            // btnClose
            // 
            btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(427, 239);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 2;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new System.EventHandler(btnClose_Click);
            // 
            // lvSources
            // 
            lvSources.Activation = System.Windows.Forms.ItemActivation.OneClick;
            lvSources.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                colName,
                colParams,
                colRevision,
                colLatest});
            lvSources.FullRowSelect = true;
            lvSources.Location = new System.Drawing.Point(12, 36);
            lvSources.Name = "lvSources";
            lvSources.Size = new System.Drawing.Size(490, 197);
            lvSources.TabIndex = 3;
            lvSources.UseCompatibleStateImageBehavior = false;
            lvSources.View = System.Windows.Forms.View.Details;
            // 
            // colName
            // 
            colName.Text = "Name";
            colName.Width = 84;
            // 
            // colParams
            // 
            colParams.Text = "Connection";
            colParams.Width = 245;
            // 
            // colRevision
            // 
            colRevision.Text = "Revision";
            // 
            // colLatest
            // 
            colLatest.Text = "Latest";
            // 
            // lblStatus
            // 
            lblStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lblStatus.Location = new System.Drawing.Point(12, 244);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(222, 15);
            lblStatus.TabIndex = 4;
            lblStatus.Text = "Status";
            // 
            // progressBar
            // 
            progressBar.Location = new System.Drawing.Point(240, 241);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(100, 20);
            progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            progressBar.TabIndex = 5;
            progressBar.Visible = false;
            // 
            // UpdateForm
            // 
            AcceptButton = btnClose;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new System.Drawing.Size(514, 268);
            Controls.Add(progressBar);
            Controls.Add(lblStatus);
            Controls.Add(lvSources);
            Controls.Add(btnClose);
            Controls.Add(btnUpdate);
            Controls.Add(lblInfo);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UpdateForm";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Tag = string.Empty;
            Text = "Database updater";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(UpdateForm_FormClosing);
            Shown += new System.EventHandler(UpdateForm_Shown);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}

/// <summary>
/// These signatures match the handlers that btnUpdate_Click attaches to UpdateRunner's events.
/// </summary>
public delegate void CompletedHandler();
public delegate void ErrorHandler(string name, Exception ex);
public delegate void ProgressHandler(string name, int revision, int rowsAffected);
