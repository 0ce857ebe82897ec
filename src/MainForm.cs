/*
 * Connects the form's controls to TestHelper and the check objects. Picking a target release asks
 * TestHelper for the checks that apply from the current release and binds them to the grid. The
 * upgrade-type controls write the shared export location in ConfigurationInfo, and Run executes
 * every ticked check before the grid redraws. ShowSelectedStep fills the side panes after each of
 * these changes, so the suggestions and workaround follow the selected row, with the default
 * suggestions shown when no row is selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    /// <summary>
    /// Lists the checks for the chosen target release, runs the selected ones and shows the
    /// suggestions and workaround of the selected check.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// Starts empty, so Run does nothing before a target is chosen. Each target change replaces
        /// the list, and the grid is bound to this same list, so ticks in the Select column land in
        /// these objects.
        /// </summary>
        private List<TestSteps> testSteps = new List<TestSteps>();

        public MainForm()
        {
            InitializeComponent();
            releaseLabel.Text = "Current release: " + TestHelper.ReleaseNumber;
            srnLabel.Text = "SRN: " + TestHelper.SrnNumber;
            // The manual radio button starts unchecked, so its CheckedChanged handler runs here
            // only when IsManualUpgrade is true.
            manualRadioButton.Checked = TestHelper.IsManualUpgrade;
            uswuRadioButton.Checked = !TestHelper.IsManualUpgrade;
            suggestionsRichTextBox.Text = TestHelper.DefaultSuggestions;
        }

        private void targetReleaseComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo is a drop-down list, so SelectedItem is one of its string items;
            // TestHelper uses the current release to decide which checks apply.
            testSteps = TestHelper.GetValidScenarios((string)targetReleaseComboBox.SelectedItem, TestHelper.ReleaseNumber);
            testStepsDataGridView.DataSource = testSteps;
            // Clears any row the new binding selected, so ShowSelectedStep shows the default
            // suggestions until the user picks a check.
            testStepsDataGridView.ClearSelection();
            // The group box starts disabled in the designer and opens only when at least one check
            // has settings; with an empty list it stays disabled.
            upgradeTypeGroupBox.Enabled = testSteps.Exists(step => step.HasSettings);
            ShowSelectedStep();
        }

        private void manualRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            TestHelper.IsManualUpgrade = manualRadioButton.Checked;
            browseButton.Enabled = manualRadioButton.Checked;
            // Manual clears the location until a folder is browsed, while USWU fixes it to
            // UswuPath; browsing is offered only for manual.
            ConfigurationInfo.exportLocation = manualRadioButton.Checked ? string.Empty : ConfigurationInfo.UswuPath;
            exportLocationTextBox.Text = ConfigurationInfo.exportLocation;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
            {
                ConfigurationInfo.exportLocation = folderBrowserDialog.SelectedPath;
                exportLocationTextBox.Text = ConfigurationInfo.exportLocation;
            }
        }

        private void runButton_Click(object sender, EventArgs e)
        {
            // Commits a pending checkbox edit so a tick the user just clicked is seen in
            // step.Select below.
            testStepsDataGridView.EndEdit();
            foreach (TestSteps step in testSteps)
            {
                if (step.Select)
                {
                    // Unticked steps keep the results of an earlier run.
                    step.Reset();
                    step.Execute();
                }
            }
            // Redraws the rows so the Result column and the red formatting show the new statuses.
            testStepsDataGridView.Refresh();
            ShowSelectedStep();
        }

        private void testStepsDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            ShowSelectedStep();
        }

        private void testStepsDataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // RowIndex is -1 for header cells, which have no bound item; every cell of a row
            // needing a workaround is painted red.
            if (e.RowIndex >= 0 && ((TestSteps)testStepsDataGridView.Rows[e.RowIndex].DataBoundItem).Status == RunStatus.NeedWorkaround)
            {
                e.CellStyle.BackColor = Color.Red;
            }
        }

        private void copyWorkaroundButton_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on an empty string, so an empty workaround copies nothing.
            if (!string.IsNullOrEmpty(workaroundRichTextBox.Text))
            {
                Clipboard.SetText(workaroundRichTextBox.Text);
            }
        }

        private void ShowSelectedStep()
        {
            // MultiSelect is off, so index 0 is the only selected row.
            if (testStepsDataGridView.SelectedRows.Count > 0)
            {
                TestSteps step = (TestSteps)testStepsDataGridView.SelectedRows[0].DataBoundItem;
                suggestionsRichTextBox.Text = step.Suggestions;
                workaroundRichTextBox.Text = step.Workaround;
            }
            else
            {
                suggestionsRichTextBox.Text = TestHelper.DefaultSuggestions;
                workaroundRichTextBox.Text = string.Empty;
            }
        }
    }
}
