/*
 * Works out from the folders returned by DBChecker.GetTrailingSpaceFoldersInDb whether an upgrade
 * workaround is needed, and sets the step's status and instruction text to match. Execute writes a
 * fixed block of instructions, then adds one headed list of folder labels per non-empty group,
 * with default and slot databases kept apart; any exception gives UnableToRun instead.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
	public class FolderNameSpaceTestStep : TestSteps
	{
		public FolderNameSpaceTestStep() : base("Examcards folder with space as fifth char")
		{
		}

		public override void Execute()
		{
			try
			{
				List<EntityData> trailingSpaceFoldersInDb = DBChecker.GetTrailingSpaceFoldersInDb();
				// An empty list means there is nothing to fix, so the step goes to Success, and
				// only the other branch fills Workaround.
				if (trailingSpaceFoldersInDb.Count > 0)
				{
					Suggestions = "Listed folders will not be exported during upgrade. Please fix before upgrade as suggested in workaround.";
					Status = RunStatus.NeedWorkaround;
					Workaround = "Option 1: Install R.5.3 service pack 3 before upgrade. \n\n Or \n\nOption 2: Manual workaround needs to be done for the following folders in Application Software.";
					Workaround += "\n\nRepeat below steps for each folder.";
					Workaround += "\nStep 1: Create new folder.";
					Workaround += "\nStep 2: Copy the contents of the listed folder into the created new folder.";
					Workaround += "\nStep 3: Delete the original folder.\n\n";
					StringBuilder defaultDbFolders = new StringBuilder();
					StringBuilder slotDbFolders = new StringBuilder();
					// IsDefaultDb sends each folder's label into exactly one of the two builders,
					// one line per folder.
					foreach (EntityData item in trailingSpaceFoldersInDb)
					{
						if (item.IsDefaultDb)
						{
							defaultDbFolders.AppendLine(TestHelper.GetViewSpecificLabel(item));
						}
						else
						{
							slotDbFolders.AppendLine(TestHelper.GetViewSpecificLabel(item));
						}
					}
					// A header is added only when its group has entries: two slot folders and no
					// default ones give just the slot header followed by its two lines.
					if (!string.IsNullOrEmpty(defaultDbFolders.ToString()))
					{
						Workaround += TestHelper.DefaultDbIssueHeader;
						Workaround += defaultDbFolders.ToString();
						Workaround += "\n\n";
					}
					if (!string.IsNullOrEmpty(slotDbFolders.ToString()))
					{
						Workaround += TestHelper.SlotDbIssueHeader;
						Workaround += slotDbFolders.ToString();
					}
				}
				else
				{
					Suggestions = "No workaround required.";
					Status = RunStatus.Success;
				}
			}
			catch (Exception ex)
			{
				Suggestions = TestHelper.GetExceptionWorkaroundMessage(ex);
				Status = RunStatus.UnableToRun;
			}
		}
	}
}
