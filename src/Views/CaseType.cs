namespace AuroraUIComponent.Views
{
    /// <summary>
    /// Which of the two log sets of the tact-time view a file list belongs to.
    /// </summary>
    public enum CaseType
    {
        Case1,
        Case2
    }
}
