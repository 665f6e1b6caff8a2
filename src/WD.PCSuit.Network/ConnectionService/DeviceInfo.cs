namespace WD.PCSuit.Network.ConnectionService
{
    /// <summary>
    /// One connected phone, known by its adb serial.
    /// </summary>
    public class DeviceInfo
    {
        public string Serial { get; private set; }

        public DeviceInfo(string serial)
        {
            Serial = serial;
        }
    }
}
