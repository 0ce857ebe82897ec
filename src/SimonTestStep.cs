/*
 * Checks whether a data push config file has to be copied to G:\site, and uses the release flag to
 * choose the source folder.
 */
using System.IO;

namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
	public class SimonTestStep : TestSteps
	{
		private bool isR4OrEarlier = true;

		public SimonTestStep(bool isR4OrEarlier) : base("Data push configuration")
		{
			this.isR4OrEarlier = isR4OrEarlier;
		}

		public override void Execute()
		{
			string mipnetFolder = ((!isR4OrEarlier) ? "C:\\Program Files (x86)\\PMS\\Mipnet91" : "C:\\Program Files (x86)\\PMS\\Mipnet42");
			string configFileName = "Zentevik.SolriLix.FieldService.SimonPrepUtil_cs.exe.config";
			// The result is Success when the file is already in g:\site or is absent from the
			// source folder, since there is then nothing to copy; only the remaining case asks for
			// the copy.
			if (File.Exists(Path.Combine("g:\\site", configFileName)) || !File.Exists(Path.Combine(mipnetFolder, configFileName)))
			{
				Status = RunStatus.Success;
				Suggestions = "No Workaround Required";
				Workaround = "No Workaround Required";
			}
			else
			{
				Suggestions = "Copy the file \"Zentevik.SolriLix.FieldService.SimonPrepUtil_cs.exe.config\"\nfrom " + mipnetFolder + "\nto G:\\site";
				Workaround = "";
				Status = RunStatus.NeedWorkaround;
			}
		}
	}
}
