namespace Travel
{
    /// <summary>The device's location switch; the platform head implements it.</summary>
    public interface IGPS
    {
        bool CheckGPS();
        void EnableGPS();
    }
}
