namespace AuroraUIComponent.UserControls
{
    /// <summary>
    /// Palette picked by the LedLightConverterCustom3 parameter.
    /// </summary>
    public enum eLEDColorType
    {
        RYG,
        RGB,
    }
}
