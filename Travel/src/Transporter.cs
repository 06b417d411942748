namespace Travel
{
    /// <summary>A way of moving from one country to another.</summary>
    public interface Transporter
    {
        Country transport(Country from, Country to);
    }
}
