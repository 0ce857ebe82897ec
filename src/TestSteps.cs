using System;


namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    /// <summary>
    /// Base for every check: each instance takes the next id from a shared counter, and setting
    /// Status always calls SetSuggestions.
    /// </summary>
    public class TestSteps
    {
        static int id = 1;
        public bool HasSettings { get; set; }
        public int Id { get; set; }
        public bool Select { get; set; }
        private RunStatus status = RunStatus.NeedWorkaround;
        public string Description { get; set; }
        public string Suggestions { get; set; }
        public string Workaround { get; set; }

        public TestSteps()
        {
            // The counter is static and never reset, so ids keep rising across repeated calls to
            // GetValidScenarios.
            Id = id++;
            Status = RunStatus.NotRun;
            Select = true;
        }

        public String ResultAsString
        {
            get
            {
                if (Status == RunStatus.NotRun)
                {
                    return "Not Run";
                }
                else if (Status == RunStatus.UnableToRun)
                {
                    return "UnableToRun";
                }
                else
                {
                    // Any status other than NotRun, UnableToRun and Success, including
                    // NeedWorkaround, displays as "Need Workaround".
                    if (Status == RunStatus.Success)
                        return "Pass";
                    else
                        return "Need Workaround";
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestSteps"/> class.
        /// </summary>
        /// <param name="description">The description.</param>
        public TestSteps(string description)
            : this()
        {
            Description = description;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestSteps"/> class.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="hasSettings">if set to <c>true</c> [has settings].</param>
        public TestSteps(string description, bool hasSettings)
            : this(description)
        {
            HasSettings = hasSettings;
        }

        /// <summary>
        /// Executes the test step.
        /// </summary>
        public virtual void Execute()
        {
            Status = RunStatus.Success;
        }

        /// <summary>
        /// Gets the status of the executed test step.
        /// </summary>
        /// <value>The status.</value>
        public RunStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
                // Subclasses that override SetSuggestions run on every status change, including
                // those made during construction.
                SetSuggestions();
            }
        }

        /// <summary>
        /// Sets the suggestions.
        /// </summary>
        public virtual void SetSuggestions()
        {

        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public virtual void Reset()
        {
            Select = true;
            Status = RunStatus.NotRun;
            Suggestions = "";
            Workaround = "";
        }
    }
}
