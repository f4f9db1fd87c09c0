namespace Assets.Scripts.Engine.UI.Views.NanoGems.NanoGemsPanel
{
    /// <summary>
    /// A country of the gift cards' drop-down list: its code (as the gift cards name it, upper case), the item's index in
    /// the list, and the country's name as shown.
    /// </summary>
    public class CountryCodeIDString
    {
        public string CountryCode;
        public int ID;
        public string CountryFullName;
    }
}
