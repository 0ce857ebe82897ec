namespace Zentevik.SolriLix.Platform.FSEUpgradeVerification
{
    /// <summary>
    /// test execution status.
    /// </summary>
    public enum RunStatus
    {
        /// <summary>
        /// test scenario not run.
        /// </summary>
        NotRun,

        /// <summary>
        /// Good to go but review the suggestions.
        /// </summary>
        Success,

        /// <summary>
        /// Fails, Need workaround to resolve issue.
        /// </summary>
        NeedWorkaround,
        /// <summary>
        /// Unable to run this test
        /// </summary>
        UnableToRun
    }
}
