namespace AuroraUIComponent.Views
{
    /// <summary>
    /// A view model that takes the data another view selects.
    /// </summary>
    public interface IUser<T>
    {
        void UpdateData(T data);
    }
}
