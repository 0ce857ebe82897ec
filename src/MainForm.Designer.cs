namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.releaseLabel = new System.Windows.Forms.Label();
            this.srnLabel = new System.Windows.Forms.Label();
            this.targetReleaseLabel = new System.Windows.Forms.Label();
            this.targetReleaseComboBox = new System.Windows.Forms.ComboBox();
            this.upgradeTypeGroupBox = new System.Windows.Forms.GroupBox();
            this.manualRadioButton = new System.Windows.Forms.RadioButton();
            this.uswuRadioButton = new System.Windows.Forms.RadioButton();
            this.exportLocationTextBox = new System.Windows.Forms.TextBox();
            this.browseButton = new System.Windows.Forms.Button();
            this.testStepsDataGridView = new System.Windows.Forms.DataGridView();
            this.selectColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.resultColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.suggestionsLabel = new System.Windows.Forms.Label();
            this.suggestionsRichTextBox = new System.Windows.Forms.RichTextBox();
            this.workaroundLabel = new System.Windows.Forms.Label();
            this.workaroundRichTextBox = new System.Windows.Forms.RichTextBox();
            this.runButton = new System.Windows.Forms.Button();
            this.copyWorkaroundButton = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.upgradeTypeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.testStepsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // releaseLabel
            // 
            this.releaseLabel.AutoSize = true;
            this.releaseLabel.Location = new System.Drawing.Point(12, 15);
            this.releaseLabel.Name = "releaseLabel";
            this.releaseLabel.Size = new System.Drawing.Size(90, 13);
            this.releaseLabel.TabIndex = 0;
            this.releaseLabel.Text = "Current release: ";
            // 
            // srnLabel
            // 
            this.srnLabel.AutoSize = true;
            this.srnLabel.Location = new System.Drawing.Point(200, 15);
            this.srnLabel.Name = "srnLabel";
            this.srnLabel.Size = new System.Drawing.Size(36, 13);
            this.srnLabel.TabIndex = 1;
            this.srnLabel.Text = "SRN: ";
            // 
            // targetReleaseLabel
            // 
            this.targetReleaseLabel.AutoSize = true;
            this.targetReleaseLabel.Location = new System.Drawing.Point(390, 15);
            this.targetReleaseLabel.Name = "targetReleaseLabel";
            this.targetReleaseLabel.Size = new System.Drawing.Size(80, 13);
            this.targetReleaseLabel.TabIndex = 2;
            this.targetReleaseLabel.Text = "Target release:";
            // 
            // targetReleaseComboBox
            // 
            this.targetReleaseComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.targetReleaseComboBox.FormattingEnabled = true;
            this.targetReleaseComboBox.Items.AddRange(new object[] {
            "5.3.0",
            "5.3.1"});
            this.targetReleaseComboBox.Location = new System.Drawing.Point(472, 12);
            this.targetReleaseComboBox.Name = "targetReleaseComboBox";
            this.targetReleaseComboBox.Size = new System.Drawing.Size(100, 21);
            this.targetReleaseComboBox.TabIndex = 3;
            this.targetReleaseComboBox.SelectedIndexChanged += new System.EventHandler(this.targetReleaseComboBox_SelectedIndexChanged);
            // 
            // upgradeTypeGroupBox
            // 
            this.upgradeTypeGroupBox.Controls.Add(this.manualRadioButton);
            this.upgradeTypeGroupBox.Controls.Add(this.uswuRadioButton);
            this.upgradeTypeGroupBox.Controls.Add(this.exportLocationTextBox);
            this.upgradeTypeGroupBox.Controls.Add(this.browseButton);
            this.upgradeTypeGroupBox.Enabled = false;
            this.upgradeTypeGroupBox.Location = new System.Drawing.Point(12, 42);
            this.upgradeTypeGroupBox.Name = "upgradeTypeGroupBox";
            this.upgradeTypeGroupBox.Size = new System.Drawing.Size(560, 55);
            this.upgradeTypeGroupBox.TabIndex = 4;
            this.upgradeTypeGroupBox.TabStop = false;
            this.upgradeTypeGroupBox.Text = "Upgrade type";
            // 
            // manualRadioButton
            // 
            this.manualRadioButton.AutoSize = true;
            this.manualRadioButton.Location = new System.Drawing.Point(10, 23);
            this.manualRadioButton.Name = "manualRadioButton";
            this.manualRadioButton.Size = new System.Drawing.Size(60, 17);
            this.manualRadioButton.TabIndex = 0;
            this.manualRadioButton.TabStop = true;
            this.manualRadioButton.Text = "Manual";
            this.manualRadioButton.UseVisualStyleBackColor = true;
            this.manualRadioButton.CheckedChanged += new System.EventHandler(this.manualRadioButton_CheckedChanged);
            // 
            // uswuRadioButton
            // 
            this.uswuRadioButton.AutoSize = true;
            this.uswuRadioButton.Location = new System.Drawing.Point(85, 23);
            this.uswuRadioButton.Name = "uswuRadioButton";
            this.uswuRadioButton.Size = new System.Drawing.Size(60, 17);
            this.uswuRadioButton.TabIndex = 1;
            this.uswuRadioButton.TabStop = true;
            this.uswuRadioButton.Text = "USWU";
            this.uswuRadioButton.UseVisualStyleBackColor = true;
            // 
            // exportLocationTextBox
            // 
            this.exportLocationTextBox.Location = new System.Drawing.Point(160, 21);
            this.exportLocationTextBox.Name = "exportLocationTextBox";
            this.exportLocationTextBox.ReadOnly = true;
            this.exportLocationTextBox.Size = new System.Drawing.Size(300, 20);
            this.exportLocationTextBox.TabIndex = 2;
            // 
            // browseButton
            // 
            this.browseButton.Location = new System.Drawing.Point(470, 19);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(80, 23);
            this.browseButton.TabIndex = 3;
            this.browseButton.Text = "Browse...";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // testStepsDataGridView
            // 
            this.testStepsDataGridView.AllowUserToAddRows = false;
            this.testStepsDataGridView.AllowUserToDeleteRows = false;
            this.testStepsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.testStepsDataGridView.AutoGenerateColumns = false;
            this.testStepsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.testStepsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.selectColumn,
            this.descriptionColumn,
            this.resultColumn});
            this.testStepsDataGridView.Location = new System.Drawing.Point(12, 106);
            this.testStepsDataGridView.MultiSelect = false;
            this.testStepsDataGridView.Name = "testStepsDataGridView";
            this.testStepsDataGridView.RowHeadersVisible = false;
            this.testStepsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.testStepsDataGridView.Size = new System.Drawing.Size(560, 404);
            this.testStepsDataGridView.TabIndex = 5;
            this.testStepsDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.testStepsDataGridView_CellFormatting);
            this.testStepsDataGridView.SelectionChanged += new System.EventHandler(this.testStepsDataGridView_SelectionChanged);
            // 
            // selectColumn
            // 
            this.selectColumn.DataPropertyName = "Select";
            this.selectColumn.HeaderText = "Select";
            this.selectColumn.Name = "selectColumn";
            this.selectColumn.Width = 50;
            // 
            // descriptionColumn
            // 
            this.descriptionColumn.DataPropertyName = "Description";
            this.descriptionColumn.HeaderText = "Description";
            this.descriptionColumn.Name = "descriptionColumn";
            this.descriptionColumn.ReadOnly = true;
            this.descriptionColumn.Width = 340;
            // 
            // resultColumn
            // 
            this.resultColumn.DataPropertyName = "ResultAsString";
            this.resultColumn.HeaderText = "Result";
            this.resultColumn.Name = "resultColumn";
            this.resultColumn.ReadOnly = true;
            this.resultColumn.Width = 150;
            // 
            // suggestionsLabel
            // 
            this.suggestionsLabel.AutoSize = true;
            this.suggestionsLabel.Location = new System.Drawing.Point(590, 42);
            this.suggestionsLabel.Name = "suggestionsLabel";
            this.suggestionsLabel.Size = new System.Drawing.Size(65, 13);
            this.suggestionsLabel.TabIndex = 6;
            this.suggestionsLabel.Text = "Suggestions";
            // 
            // suggestionsRichTextBox
            // 
            this.suggestionsRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.suggestionsRichTextBox.Location = new System.Drawing.Point(590, 60);
            this.suggestionsRichTextBox.Name = "suggestionsRichTextBox";
            this.suggestionsRichTextBox.ReadOnly = true;
            this.suggestionsRichTextBox.Size = new System.Drawing.Size(382, 220);
            this.suggestionsRichTextBox.TabIndex = 7;
            this.suggestionsRichTextBox.Text = "";
            // 
            // workaroundLabel
            // 
            this.workaroundLabel.AutoSize = true;
            this.workaroundLabel.Location = new System.Drawing.Point(590, 290);
            this.workaroundLabel.Name = "workaroundLabel";
            this.workaroundLabel.Size = new System.Drawing.Size(65, 13);
            this.workaroundLabel.TabIndex = 8;
            this.workaroundLabel.Text = "Workaround";
            // 
            // workaroundRichTextBox
            // 
            this.workaroundRichTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.workaroundRichTextBox.Location = new System.Drawing.Point(590, 308);
            this.workaroundRichTextBox.Name = "workaroundRichTextBox";
            this.workaroundRichTextBox.ReadOnly = true;
            this.workaroundRichTextBox.Size = new System.Drawing.Size(382, 202);
            this.workaroundRichTextBox.TabIndex = 9;
            this.workaroundRichTextBox.Text = "";
            // 
            // runButton
            // 
            this.runButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.runButton.Location = new System.Drawing.Point(12, 522);
            this.runButton.Name = "runButton";
            this.runButton.Size = new System.Drawing.Size(100, 27);
            this.runButton.TabIndex = 10;
            this.runButton.Text = "Run";
            this.runButton.UseVisualStyleBackColor = true;
            this.runButton.Click += new System.EventHandler(this.runButton_Click);
            // 
            // copyWorkaroundButton
            // 
            this.copyWorkaroundButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.copyWorkaroundButton.Location = new System.Drawing.Point(590, 522);
            this.copyWorkaroundButton.Name = "copyWorkaroundButton";
            this.copyWorkaroundButton.Size = new System.Drawing.Size(130, 27);
            this.copyWorkaroundButton.TabIndex = 11;
            this.copyWorkaroundButton.Text = "Copy Workaround";
            this.copyWorkaroundButton.UseVisualStyleBackColor = true;
            this.copyWorkaroundButton.Click += new System.EventHandler(this.copyWorkaroundButton_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.releaseLabel);
            this.Controls.Add(this.srnLabel);
            this.Controls.Add(this.targetReleaseLabel);
            this.Controls.Add(this.targetReleaseComboBox);
            this.Controls.Add(this.upgradeTypeGroupBox);
            this.Controls.Add(this.testStepsDataGridView);
            this.Controls.Add(this.suggestionsLabel);
            this.Controls.Add(this.suggestionsRichTextBox);
            this.Controls.Add(this.workaroundLabel);
            this.Controls.Add(this.workaroundRichTextBox);
            this.Controls.Add(this.runButton);
            this.Controls.Add(this.copyWorkaroundButton);
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FSE Upgrade Verification";
            this.upgradeTypeGroupBox.ResumeLayout(false);
            this.upgradeTypeGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.testStepsDataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label releaseLabel;
        private System.Windows.Forms.Label srnLabel;
        private System.Windows.Forms.Label targetReleaseLabel;
        private System.Windows.Forms.ComboBox targetReleaseComboBox;
        private System.Windows.Forms.GroupBox upgradeTypeGroupBox;
        private System.Windows.Forms.RadioButton manualRadioButton;
        private System.Windows.Forms.RadioButton uswuRadioButton;
        private System.Windows.Forms.TextBox exportLocationTextBox;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.DataGridView testStepsDataGridView;
        private System.Windows.Forms.DataGridViewCheckBoxColumn selectColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn resultColumn;
        private System.Windows.Forms.Label suggestionsLabel;
        private System.Windows.Forms.RichTextBox suggestionsRichTextBox;
        private System.Windows.Forms.Label workaroundLabel;
        private System.Windows.Forms.RichTextBox workaroundRichTextBox;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.Button copyWorkaroundButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    }
}
