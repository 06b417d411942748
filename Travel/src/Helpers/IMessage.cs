namespace Travel.Helpers
{
    /// <summary>Shows a message for a while without blocking the page; the platform head implements it.</summary>
    public interface IMessage
    {
        void LongAlert(string message);
    }
}
