/*
 * Fills the inherited module fields with fixed setting names and with this module's enabled flag
 * and license key from SingleModule.
 */
namespace Welsavex.Autobahn.Common
{
    class Transmitter :ModuleBaseClass
    {
        public Transmitter()
        {
            enabledName = "transmitter_enabled";
            keyName = "transmitter_license_key";
            enabledValue = SingleModule.Transmitter_Enabled;
            keyvalue = SingleModule.Transmitter_License_Key;
        }
    }
}
