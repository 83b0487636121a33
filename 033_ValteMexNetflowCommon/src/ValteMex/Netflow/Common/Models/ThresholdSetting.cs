namespace ValteMex.Netflow.Common.Models
{
    /// <summary>
    /// One threshold of the Orion Settings table.
    /// </summary>
    public class ThresholdSetting
    {
        public ThresholdSetting(string settingID, double settingValue)
        {
            SettingID = settingID;
            SettingValue = settingValue;
        }

        public string SettingID { get; private set; }

        public double SettingValue { get; private set; }
    }
}
